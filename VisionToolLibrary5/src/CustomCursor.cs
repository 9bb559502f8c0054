/*
 * Maps an integer to a CursorType by its remainder modulo 8, so 11 and 3 both give 3; a negative
 * input keeps its sign.
 */
using System;
using System.Windows.Input;


namespace VisionToolLibrary5
{
    public static class CustomCursor
    {

        public static CursorType GetNormalizedCursorType(int cursorValue)
        {
            CursorType type = CursorType.Last;
            try
            {
                type = (CursorType)(cursorValue % 8);
            }
            catch (Exception)
            {
                type = CursorType.Last;
            }

            return type;
        }
    }
}
