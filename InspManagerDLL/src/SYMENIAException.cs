/*
 * Declares an Exception subclass whose optional message goes straight to the base constructor.
 */
using System;

namespace InspManagerDLL
{
    public class SYMENIAException : Exception
    {
        public SYMENIAException()
        {
        }
        public SYMENIAException(string message) : base(message)
        {
        }
    }
}
