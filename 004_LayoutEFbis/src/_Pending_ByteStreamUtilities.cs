// Placeholder until 003's ByteStreamUtilities is in main: delete then.
namespace InspManagerDLL
{
    public static class ByteStreamUtilities
    {
        public static bool WriteInt32LI(int val, ref byte[] stream, ref int offset)
        {
            stream[offset++] = (byte)(val >> 24);
            stream[offset++] = (byte)(val >> 16);
            stream[offset++] = (byte)(val >> 8);
            stream[offset++] = (byte)val;
            return true;
        }

        public static bool ReadInt32LI(out int val, ref byte[] stream, ref int offset)
        {
            val = (stream[offset] << 24) | (stream[offset + 1] << 16) | (stream[offset + 2] << 8) | stream[offset + 3];
            offset += 4;
            return true;
        }
    }
}
