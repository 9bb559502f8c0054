namespace VisionToolLibrary5
{
    /// <summary>
    /// An 8-bit image patch sent back by the sensor with a tool's result: its place and size in the
    /// image and one byte per pixel, row by row. A value type, so a copy never shares its fields.
    /// </summary>
    public struct ToolFrame
    {
        public int X;
        public int Y;
        public int Width;
        public int Height;
        public byte[] pixels;
    }
}
