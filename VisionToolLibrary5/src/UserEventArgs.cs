using System;

namespace VisionToolLibrary5
{
    /// <summary>
    /// What a panel asks its host to do: _type names the group of requests, _action the request and
    /// _value its argument, if any.
    /// </summary>
    public class UserEventArgs : EventArgs
    {
        public int _type;
        public int _action;
        public object _value;

        public UserEventArgs(int type, int action, object value)
        {
            _type = type;
            _action = action;
            _value = value;
        }
    }
}
