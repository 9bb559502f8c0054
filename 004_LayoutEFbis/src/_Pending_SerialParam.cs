// Placeholder until 005's SerialParam is in main: delete then.
namespace PelraLor
{
    public struct SerialParam
    {
        public int BaudRate;
        public int DataBits;
        public int ParityType;
        public int StopBits;
        public int Communication;
    }
}
