/*
 * Builds and parses a tagged binary parameter stream, and builds the XML elements that describe
 * inspection ROIs and parameters. Every writer and reader takes the buffer and a ref offset and
 * moves the offset past what it handled. Calls for successive fields therefore share one cursor
 * and must be read back in the order they were written. The LI methods reverse the byte order that
 * BitConverter produces, and the BI methods keep it. BSWrite and BSRead add or check a one-byte
 * ParamsTable type tag, and strings carry a coding tag and a four-byte length. The remaining
 * helpers build XML nodes, parse decimal text written with either separator, and test, set or
 * clear bit masks.
 */
using System;
using System.Text;
using System.Xml;
using VisionToolLibrary5;
using System.Globalization;

namespace InspManagerDLL
{
    /// <summary>
    /// Holds no mutable state of its own; the only shared state is the caller's buffer and the
    /// offset passed by ref.
    /// </summary>
    public static class ByteStreamUtilities
    {
        /// <summary>
        /// Byte widths of the encoded double, Int32 and Int16 values. The bounds checks and
        /// reverse-index reads below use them, while the float methods use a literal 4.
        /// </summary>
        readonly static int DOUBLEDIM = 8;
        readonly static int INT32DIM = 4;
        readonly static int INT16DIM = 2;

        /// <summary>
        /// Element names emitted by the XML builders below; changing one renames that element in
        /// every node they produce.
        /// </summary>
        readonly private static string InputParamNodeName = "param";
        readonly private static string InputParamNameNodeName = "name";
        readonly private static string InputParamValueNodeName = "value";
        readonly private static string InputParamAdjustableNodeName = "adjustable";
        readonly private static string RoiNodeName = "roi";
        readonly private static string extRoiNodeName = "ext_roi";
        readonly private static string XRoiNodeName = "x";
        readonly private static string YRoiNodeName = "y";
        readonly private static string WRoiNodeName = "width";
        readonly private static string HRoiNodeName = "height";
        readonly private static string ShapeRoiNodeName = "shape";
        readonly private static string AlphaRoiNodeName = "alpha";




        /// <summary>
        /// Writes BitConverter's four bytes in reverse. On a little-endian host that puts the most
        /// significant byte first, so 0x01020304 is stored as 01 02 03 04. If fewer than four bytes
        /// remain it returns false without writing; otherwise offset advances by four.
        /// </summary>
        public static bool WriteUInt32LI(UInt32 val, ref byte[] stream, ref int offset)
        {
            // offset may be at most Length - 4: for a 10-byte buffer, offset 6 passes and offset 7
            // returns false.
            if (stream == null || stream.Length < INT32DIM || offset > stream.Length - INT32DIM)
                return false;

            byte[] bytes = BitConverter.GetBytes(val);


            stream[offset++] = bytes[3];
            stream[offset++] = bytes[2];
            stream[offset++] = bytes[1];
            stream[offset++] = bytes[0];

            return true;
        }

        /// <summary>
        /// Keeps BitConverter's order, so on a little-endian host 0x01020304 is stored as 04 03 02
        /// 01. ReadUInt32BI reads this back; ReadUInt32LI would see the bytes reversed.
        /// </summary>
        public static bool WriteUInt32BI(UInt32 val, ref byte[] stream, ref int offset)
        {
            if (stream == null || stream.Length < INT32DIM || offset > stream.Length - INT32DIM)
                return false;

            byte[] bytes = BitConverter.GetBytes(val);


            stream[offset++] = bytes[0];
            stream[offset++] = bytes[1];
            stream[offset++] = bytes[2];
            stream[offset++] = bytes[3];

            return true;
        }


        /// <summary>
        /// Same reversal as WriteUInt32LI over eight bytes. ReadDoubleLI undoes it, so a value
        /// written here and read there round-trips bit for bit.
        /// </summary>
        public static bool WriteDoubleLI(Double val, ref byte[] stream, ref int offset)
        {
            if (stream == null || stream.Length < DOUBLEDIM || offset > stream.Length - DOUBLEDIM)
                return false;

            byte[] bytes = BitConverter.GetBytes(val);


            stream[offset++] = bytes[7];
            stream[offset++] = bytes[6];
            stream[offset++] = bytes[5];
            stream[offset++] = bytes[4];
            stream[offset++] = bytes[3];
            stream[offset++] = bytes[2];
            stream[offset++] = bytes[1];
            stream[offset++] = bytes[0];

            return true;
        }

        /// <summary>
        /// Signed form of WriteUInt32LI; negative values go out in two's complement, so -1 is
        /// stored as FF FF FF FF.
        /// </summary>
        public static bool WriteInt32LI(Int32 val, ref byte[] stream, ref int offset)
        {
            if (stream == null || stream.Length < INT32DIM || offset > stream.Length - INT32DIM)
                return false;

            byte[] bytes = BitConverter.GetBytes(val);


            stream[offset++] = bytes[3];
            stream[offset++] = bytes[2];
            stream[offset++] = bytes[1];
            stream[offset++] = bytes[0];

            return true;
        }

        /// <summary>
        /// Two-byte reversal: on a little-endian host 0x0102 is stored as 01 02.
        /// </summary>
        public static bool WriteUInt16LI(UInt16 val, ref byte[] stream, ref int offset)
        {
            if (stream == null || stream.Length < INT16DIM || offset > stream.Length - INT16DIM)
                return false;

            byte[] bytes = BitConverter.GetBytes(val);


            stream[offset++] = bytes[1];
            stream[offset++] = bytes[0];

            return true;
        }
        /// <summary>
        /// Signed counterpart of WriteUInt16LI: -2 is 0xFFFE and is stored as FF FE.
        /// </summary>
        public static bool WriteInt16LI(Int16 val, ref byte[] stream, ref int offset)
        {
            if (stream == null || stream.Length < INT16DIM || offset > stream.Length - INT16DIM)
                return false;

            byte[] bytes = BitConverter.GetBytes(val);


            stream[offset++] = bytes[1];
            stream[offset++] = bytes[0];

            return true;
        }

        /// <summary>
        /// Reverses the four IEEE 754 bytes the same way as the integer writers, so 1.0f (bits
        /// 0x3F800000) is stored as 3F 80 00 00 on a little-endian host.
        /// </summary>
        public static bool WriteFloatLI(float val, ref byte[] stream, ref int offset)
        {
            if (stream == null || stream.Length < 4 || offset > stream.Length - 4)
                return false;

            byte[] bytes = BitConverter.GetBytes(val);

            stream[offset++] = bytes[3];
            stream[offset++] = bytes[2];
            stream[offset++] = bytes[1];
            stream[offset++] = bytes[0];

            return true;
        }
        /// <summary>
        /// Chooses the encoding by format version. When InspVersion.CompareVersions(version, "2.1")
        /// is negative, the ASCII layout is used; otherwise UTF-8 is used. The version-taking
        /// ReadString must get the same version string to read the value back.
        /// </summary>
        public static bool WriteString(string val, ref byte[] stream, ref int offset, string version)
        {
            if (InspVersion.CompareVersions(version, "2.1") < 0)
                return WriteASCIIString(val, ref stream, ref offset);
            else
                return WriteUnicodeString(val, ref stream, ref offset);
        }
        /// <summary>
        /// Layout is a coding tag byte, a four-byte length from WriteInt32LI, then the encoded
        /// bytes, so "ab" takes 1 + 4 + 2 = 7 bytes. Encoding.ASCII replaces non-ASCII characters
        /// with '?', and the length counts the encoded bytes.
        /// </summary>
        public static bool WriteASCIIString(string val, ref byte[] stream, ref int offset)
        {
            Encoding Ascii = Encoding.ASCII;

            // Only the length prefix goes through a bounds check; the tag and payload index the
            // array directly. The caller must therefore leave room for 5 plus the byte count from
            // the start offset. If the length write fails, offset has already moved past the tag.
            if (stream == null)
                return false;
            // Writing the string coding type
            stream[offset++] = ParamsTable.GetByte("ASCII");

            // Writing the string len
            if (!WriteInt32LI(Ascii.GetBytes(val).Length, ref stream, ref offset))
                return false;

            // Writing the string
            byte[] bytes = Ascii.GetBytes(val);
            // Copies byte by byte and leaves offset just past the string, where the next field
            // starts.
            for (int i = 0; i < bytes.Length; i++)
                stream[offset++] = bytes[i];

            return true;
        }
        /// <summary>
        /// Same layout as WriteASCIIString but encoded as UTF-8, so the length counts bytes, not
        /// characters: "é" is one character with a length of 2.
        /// </summary>
        public static bool WriteUnicodeString(string val, ref byte[] stream, ref int offset)
        {
            Encoding Unicode = Encoding.UTF8;

            // Writing the string coding type
            stream[offset++] = ParamsTable.GetByte("UNICODE");

            // Writing the string len
            if (!WriteInt32LI(Unicode.GetBytes(val).Length, ref stream, ref offset))
                return false;

            // Writing the string
            byte[] bytes = Unicode.GetBytes(val);
            for (int i = 0; i < bytes.Length; i++)
                stream[offset++] = bytes[i];

            return true;
        }

        // ByteStream (BS) Write functions
        public static bool BSWrite(UInt32 val, ref byte[] stream, ref int offset)
        {
            // Writing the value type
            stream[offset++] = ParamsTable.GetByte("UINT");
            // Each BSWrite writes a one-byte ParamsTable tag and then the value through the
            // matching LI writer, so a UInt32 takes 5 bytes. The tag is written before the
            // writer's bounds check, so a false return still leaves offset one byte further on.
            return WriteUInt32LI(val, ref stream, ref offset);
        }
        /// <summary>
        /// Tag plus eight bytes, 9 in all; BSRead(out Double) reads it back.
        /// </summary>
        public static bool BSWrite(Double val, ref byte[] stream, ref int offset)
        {
            // Writing the value type
            stream[offset++] = ParamsTable.GetByte("DOUBLE");
            return WriteDoubleLI(val, ref stream, ref offset);
        }
        public static bool BSWrite(Int32 val, ref byte[] stream, ref int offset)
        {
            // Writing the value type
            stream[offset++] = ParamsTable.GetByte("INT");
            return WriteInt32LI(val, ref stream, ref offset);
        }
        /// <summary>
        /// Tag plus two bytes. The overload is picked by the static type of val, so an untyped
        /// integer literal goes to the Int32 overload and is tagged INT, not SHORT.
        /// </summary>
        public static bool BSWrite(Int16 val, ref byte[] stream, ref int offset)
        {
            // Writing the value type
            stream[offset++] = ParamsTable.GetByte("SHORT");
            return WriteInt16LI(val, ref stream, ref offset);
        }
        /// <summary>
        /// Tag plus two bytes, tagged USHORT; BSRead(out UInt16) is the only reader that accepts
        /// it.
        /// </summary>
        public static bool BSWrite(UInt16 val, ref byte[] stream, ref int offset)
        {
            // Writing the value type
            stream[offset++] = ParamsTable.GetByte("USHORT");
            return WriteUInt16LI(val, ref stream, ref offset);
        }
        /// <summary>
        /// Tag plus four bytes. A double argument has no implicit conversion to float, so it binds
        /// to the Double overload instead.
        /// </summary>
        public static bool BSWrite(float val, ref byte[] stream, ref int offset)
        {
            // Writing the value type
            stream[offset++] = ParamsTable.GetByte("FLOAT");
            return WriteFloatLI(val, ref stream, ref offset);
        }
        /// <summary>
        /// Checks that both bytes fit before writing anything, so unlike the numeric overloads a
        /// false return leaves offset untouched. Convert.ToByte stores true as 1 and false as 0.
        /// </summary>
        public static bool BSWrite(bool val, ref byte[] stream, ref int offset)
        {
            if (stream == null || stream.Length < 2 || offset > stream.Length - 2)
                return false;

            stream[offset++] = ParamsTable.GetByte("BOOL");
            stream[offset++] = Convert.ToByte(val);

            return true;
        }
        /// <summary>
        /// Convert.ToByte(char) throws OverflowException for character codes above 255, so only
        /// single-byte characters can be stored.
        /// </summary>
        public static bool BSWrite(char val, ref byte[] stream, ref int offset)
        {
            if (stream == null || stream.Length < 2 || offset > stream.Length - 2)
                return false;

            stream[offset++] = ParamsTable.GetByte("CHAR");
            stream[offset++] = Convert.ToByte(val);

            return true;
        }
        /// <summary>
        /// Raw byte after a UCHAR tag, two bytes in all, with the same up-front bounds check.
        /// </summary>
        public static bool BSWrite(byte val, ref byte[] stream, ref int offset)
        {
            if (stream == null || stream.Length < 2 || offset > stream.Length - 2)
                return false;

            // Writing stream params type
            stream[offset++] = ParamsTable.GetByte("UCHAR");
            // Writing the value
            stream[offset++] = val;

            return true;
        }

        #region READING FUNCTIONS

        /// <summary>
        /// Peeks at the coding tag without consuming it, then the chosen reader consumes and checks
        /// the tag again. An unrecognised tag returns false with val empty and offset unchanged.
        /// </summary>
        public static bool ReadString(out string val, ref byte[] stream, ref int offset)
        {
            val = "";

            byte containerCoding = stream[offset];
            if (ParamsTable.GetStringCodingAsString(containerCoding).Equals("ASCII"))
                return ReadASCIIString(out val, ref stream, ref offset);
            else if (ParamsTable.GetStringCodingAsString(containerCoding).Equals("UNICODE"))
                return ReadUnicodeString(out val, ref stream, ref offset);

            return false;
        }
        /// <summary>
        /// Chooses the reader by version in the same way WriteString chooses the writer. The chosen
        /// reader still checks the tag, so a version that does not match the stream returns false.
        /// </summary>
        public static bool ReadString(out string val, ref byte[] stream, ref int offset, string version)
        {
            val = "";

            if (InspVersion.CompareVersions(version, "2.1") < 0)
                return ReadASCIIString(out val, ref stream, ref offset);
            else
                return ReadUnicodeString(out val, ref stream, ref offset);
        }
        /// <summary>
        /// Consumes the tag, a four-byte length and that many ASCII bytes, and leaves offset after
        /// the string. A wrong tag returns false with offset already one past it.
        /// </summary>
        public static bool ReadASCIIString(out string val, ref byte[] stream, ref int offset)
        {
            val = "";
            if (stream == null)
                return false;

            // Reading the string coding type
            if (!ParamsTable.GetStringCodingAsString(stream[offset++]).Equals("ASCII"))
                return false;

            // Reading the string len
            int len = 0;
            // Returns false when fewer than four bytes remain for the length.
            if (!ReadInt32LI(out len, ref stream, ref offset))
                return false;

            // Reading the string
            Encoding Ascii = Encoding.ASCII;
            // The length is not compared with the bytes that remain. A length that runs past the
            // end makes Encoding.GetString throw ArgumentOutOfRangeException instead of returning
            // false.
            val = Ascii.GetString(stream, offset, len);
            offset += len;

            return true;
        }
        /// <summary>
        /// UTF-8 counterpart of ReadASCIIString with the same tag, length and offset rules. Because
        /// the length counts bytes, a multi-byte character moves offset by more than one.
        /// </summary>
        public static bool ReadUnicodeString(out string val, ref byte[] stream, ref int offset)
        {
            val = "";
            if (stream == null)
                return false;

            // Reading the string coding type
            if (!ParamsTable.GetStringCodingAsString(stream[offset++]).Equals("UNICODE"))
                return false;

            // Reading the string len
            int len = 0;
            if (!ReadInt32LI(out len, ref stream, ref offset))
                return false;

            // Reading the string
            Encoding Uni = Encoding.UTF8;
            val = Uni.GetString(stream, offset, len);
            offset += len;

            return true;
        }
        /// <summary>
        /// Rebuilds BitConverter's order by copying the four stream bytes in reverse, so stream
        /// bytes 01 02 03 04 give 0x01020304 on a little-endian host. offset moves only after the
        /// value is built, and a failed bounds check leaves it unchanged.
        /// </summary>
        public static bool ReadUInt32LI(out UInt32 val, ref byte[] stream, ref int offset)
        {
            val = 0;

            if (stream == null || stream.Length < INT32DIM || offset > stream.Length - INT32DIM)
                return false;

            byte[] bytes = new byte[4];
            bytes[0] = stream[offset + INT32DIM - 1];
            bytes[1] = stream[offset + INT32DIM - 2];
            bytes[2] = stream[offset + INT32DIM - 3];
            bytes[3] = stream[offset + INT32DIM - 4];

            val = BitConverter.ToUInt32(bytes, 0);
            offset += INT32DIM;

            return true;
        }
        /// <summary>
        /// Signed counterpart: stream bytes FF FF FF FE give -2.
        /// </summary>
        public static bool ReadInt32LI(out Int32 val, ref byte[] stream, ref int offset)
        {
            val = 0;

            if (stream == null || stream.Length < INT32DIM || offset > stream.Length - INT32DIM)
                return false;

            byte[] bytes = new byte[4];
            bytes[0] = stream[offset + INT32DIM - 1];
            bytes[1] = stream[offset + INT32DIM - 2];
            bytes[2] = stream[offset + INT32DIM - 3];
            bytes[3] = stream[offset + INT32DIM - 4];

            val = BitConverter.ToInt32(bytes, 0);
            offset += INT32DIM;

            return true;
        }
        /// <summary>
        /// Eight-byte reversal that matches WriteDoubleLI.
        /// </summary>
        public static bool ReadDoubleLI(out Double val, ref byte[] stream, ref int offset)
        {
            val = 0;

            if (stream == null || stream.Length < DOUBLEDIM || offset > stream.Length - DOUBLEDIM)
                return false;

            byte[] bytes = new byte[8];
            bytes[0] = stream[offset + DOUBLEDIM - 1];
            bytes[1] = stream[offset + DOUBLEDIM - 2];
            bytes[2] = stream[offset + DOUBLEDIM - 3];
            bytes[3] = stream[offset + DOUBLEDIM - 4];
            bytes[4] = stream[offset + DOUBLEDIM - 5];
            bytes[5] = stream[offset + DOUBLEDIM - 6];
            bytes[6] = stream[offset + DOUBLEDIM - 7];
            bytes[7] = stream[offset + DOUBLEDIM - 8];

            val = BitConverter.ToDouble(bytes, 0);
            offset += DOUBLEDIM;

            return true;
        }
        /// <summary>
        /// Two-byte reversal matching WriteInt16LI: FF FE gives -2.
        /// </summary>
        public static bool ReadInt16LI(out Int16 val, ref byte[] stream, ref int offset)
        {
            val = 0;

            if (stream == null || stream.Length < INT16DIM || offset > stream.Length - INT16DIM)
                return false;

            byte[] bytes = new byte[2];
            bytes[0] = stream[offset + INT16DIM - 1];
            bytes[1] = stream[offset + INT16DIM - 2];

            val = BitConverter.ToInt16(bytes, 0);
            offset += INT16DIM;

            return true;
        }
        /// <summary>
        /// Unsigned two-byte read matching WriteUInt16LI: 01 02 gives 0x0102 on a little-endian
        /// host.
        /// </summary>
        public static bool ReadUInt16LI(out UInt16 val, ref byte[] stream, ref int offset)
        {
            val = 0;

            if (stream == null || stream.Length < INT16DIM || offset > stream.Length - INT16DIM)
                return false;

            byte[] bytes = new byte[2];
            bytes[0] = stream[offset + INT16DIM - 1];
            bytes[1] = stream[offset + INT16DIM - 2];

            val = BitConverter.ToUInt16(bytes, 0);
            offset += INT16DIM;

            return true;
        }
        /// <summary>
        /// Counterpart of WriteFloatLI: stream bytes 3F 80 00 00 give 1.0f on a little-endian host.
        /// </summary>
        public static bool ReadFloatLI(out float val, ref byte[] stream, ref int offset)
        {
            val = 0;

            if (stream == null || stream.Length < 4 || offset > stream.Length - 4)
                return false;

            byte[] bytes = new byte[4];
            bytes[0] = stream[offset + 4 - 1];
            bytes[1] = stream[offset + 4 - 2];
            bytes[2] = stream[offset + 4 - 3];
            bytes[3] = stream[offset + 4 - 4];

            val = BitConverter.ToSingle(bytes, 0);
            offset += 4;

            return true;
        }

        /// <summary>
        /// Takes the bytes in stream order, so it matches native-order data, not the LI writers'
        /// output. offset advances during the copy, but only after the bounds check has passed.
        /// </summary>
        public static bool ReadFloatBI(out float val, ref byte[] stream, ref int offset)
        {
            val = 0;

            if (stream == null || stream.Length < 4 || offset > stream.Length - 4)
                return false;

            byte[] bytes = new byte[4];
            bytes[0] = stream[offset++];
            bytes[1] = stream[offset++];
            bytes[2] = stream[offset++];
            bytes[3] = stream[offset++];

            val = BitConverter.ToSingle(bytes, 0);

            return true;
        }

        /// <summary>
        /// Counterpart of WriteUInt32BI: the bytes go to BitConverter in stream order, unchanged.
        /// </summary>
        public static bool ReadUInt32BI(out UInt32 val, ref byte[] stream, ref int offset)
        {
            val = 0;

            if (stream == null || stream.Length < INT32DIM || offset > stream.Length - INT32DIM)
                return false;

            byte[] bytes = new byte[4];
            bytes[0] = stream[offset++];
            bytes[1] = stream[offset++];
            bytes[2] = stream[offset++];
            bytes[3] = stream[offset++];

            val = BitConverter.ToUInt32(bytes, 0);

            return true;
        }

        /// <summary>
        /// Signed form of ReadUInt32BI with the same native byte order and offset handling.
        /// </summary>
        public static bool ReadInt32BI(out Int32 val, ref byte[] stream, ref int offset)
        {
            val = 0;

            if (stream == null || stream.Length < INT32DIM || offset > stream.Length - INT32DIM)
                return false;

            byte[] bytes = new byte[4];
            bytes[0] = stream[offset++];
            bytes[1] = stream[offset++];
            bytes[2] = stream[offset++];
            bytes[3] = stream[offset++];

            val = BitConverter.ToInt32(bytes, 0);
            return true;
        }

        /// <summary>
        /// Only the low four of BitConverter's eight bytes are written, so on a little-endian host
        /// anything above bit 31 is dropped. The remaining bytes go out most significant first:
        /// 0x12345678 is stored as 12 34 56 78.
        /// </summary>
        public static bool WriteCRC32LI(Int64 val, ref byte[] stream, ref int offset)
        {
            if (stream == null || stream.Length < INT32DIM || offset > stream.Length - INT32DIM)
                return false;

            byte[] bytes = BitConverter.GetBytes(val);


            stream[offset++] = bytes[3];
            stream[offset++] = bytes[2];
            stream[offset++] = bytes[1];
            stream[offset++] = bytes[0];

            return true;
        }
        /// <summary>
        /// Places the four reversed bytes in the low half of an eight-byte buffer whose upper half
        /// stays zero. On a little-endian host the result therefore lies between 0 and 4294967295,
        /// and 12 34 56 78 reads back as 305419896.
        /// </summary>
        public static bool ReadCRC32LI(out Int64 val, ref byte[] stream, ref int offset)
        {
            val = 0;

            if (stream == null || stream.Length < INT32DIM || offset > stream.Length - INT32DIM)
                return false;

            Byte[] bytes = new Byte[8];
            bytes[0] = stream[offset + INT32DIM - 1];
            bytes[1] = stream[offset + INT32DIM - 2];
            bytes[2] = stream[offset + INT32DIM - 3];
            bytes[3] = stream[offset + INT32DIM - 4];

            val = BitConverter.ToInt64(bytes, 0);
            offset += INT32DIM;

            return true;
        }
        // ByteStream (BS) Read functions
        public static bool BSRead(out UInt32 val, ref byte[] stream, ref int offset)
        {
            // Each BSRead consumes the tag byte and compares its ParamsTable name with the
            // expected type before reading the value. On a mismatch it returns false with offset
            // already past the tag, so a caller trying another type would need to rewind first.
            val = 0;
            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("UINT"))
                return false;

            return ReadUInt32LI(out val, ref stream, ref offset);
        }
        public static bool BSRead(out Double val, ref byte[] stream, ref int offset)
        {
            val = 0;
            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("DOUBLE"))
                return false;

            return ReadDoubleLI(out val, ref stream, ref offset);
        }
        public static bool BSRead(out Int32 val, ref byte[] stream, ref int offset)
        {
            val = 0;
            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT"))
                return false;

            return ReadInt32LI(out val, ref stream, ref offset);
        }
        /// <summary>
        /// Only a SHORT tag is accepted; a value written with an INT tag is not narrowed here and
        /// returns false.
        /// </summary>
        public static bool BSRead(out Int16 val, ref byte[] stream, ref int offset)
        {
            val = 0;
            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("SHORT"))
                return false;

            return ReadInt16LI(out val, ref stream, ref offset);
        }
        public static bool BSRead(out UInt16 val, ref byte[] stream, ref int offset)
        {
            val = 0;
            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("USHORT"))
                return false;

            return ReadUInt16LI(out val, ref stream, ref offset);
        }
        public static bool BSRead(out float val, ref byte[] stream, ref int offset)
        {
            val = 0;
            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("FLOAT"))
                return false;

            return ReadFloatLI(out val, ref stream, ref offset);
        }
        /// <summary>
        /// Checks that two bytes are available before consuming anything, so an offset that is too
        /// large returns false with offset unchanged. Any nonzero value byte reads as true.
        /// </summary>
        public static bool BSRead(out bool val, ref byte[] stream, ref int offset)
        {
            val = false;
            if (stream == null || stream.Length < 2 || offset > stream.Length - 2)
                return false;

            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("BOOL"))
                return false;
            val = Convert.ToBoolean(stream[offset++]);

            return true;
        }
        /// <summary>
        /// The byte maps directly to the character with that code, from 0 to 255, which matches
        /// what BSWrite(char) stores.
        /// </summary>
        public static bool BSRead(out char val, ref byte[] stream, ref int offset)
        {
            val = '\0';
            if (stream == null || stream.Length < 2 || offset > stream.Length - 2)
                return false;

            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("CHAR"))
                return false;
            val = Convert.ToChar(stream[offset++]);

            return true;
        }
        /// <summary>
        /// Reads a UCHAR-tagged raw byte with the same up-front two-byte check as the bool and char
        /// readers.
        /// </summary>
        public static bool BSRead(out byte val, ref byte[] stream, ref int offset)
        {
            val = 0;
            if (stream == null || stream.Length < 2 || offset > stream.Length - 2)
                return false;

            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("UCHAR"))
                return false;
            val = stream[offset++];

            return true;
        }

        /// <summary>
        /// Builds a roi element whose children, in order, are adjustable, x, y, width, height,
        /// shape and alpha, each holding its value as text. The element is created by xmlDocument
        /// but not attached; the caller must append it.
        /// </summary>
        public static XmlElement CreateRoiParamNode(XmlDocument xmlDocument, ROI _toolRoi, string paramAdjustable)
        {
            XmlElement roiLocation = xmlDocument.CreateElement(RoiNodeName);

            XmlElement xmlAdjustable = xmlDocument.CreateElement(InputParamAdjustableNodeName);
            xmlAdjustable.InnerText = paramAdjustable;
            roiLocation.AppendChild(xmlAdjustable);

            XmlElement roiX = xmlDocument.CreateElement(XRoiNodeName);
            // ToString and Convert.ToString format with the current culture, so fractional values
            // may be written with a comma. DoubleParser and FloatParser accept either separator.
            roiX.InnerText = _toolRoi.RifLocation.X.ToString();
            roiLocation.AppendChild(roiX);

            XmlElement roiY = xmlDocument.CreateElement(YRoiNodeName);
            roiY.InnerText = _toolRoi.RifLocation.Y.ToString();
            roiLocation.AppendChild(roiY);

            XmlElement roiWidth = xmlDocument.CreateElement(WRoiNodeName);
            roiWidth.InnerText = _toolRoi.RifSize.Width.ToString();
            roiLocation.AppendChild(roiWidth);

            XmlElement roiHeigth = xmlDocument.CreateElement(HRoiNodeName);
            roiHeigth.InnerText = _toolRoi.RifSize.Height.ToString();
            roiLocation.AppendChild(roiHeigth);

            XmlElement roiShape = xmlDocument.CreateElement(ShapeRoiNodeName);
            roiShape.InnerText = _toolRoi.Type.ToString();
            roiLocation.AppendChild(roiShape);

            XmlElement roiAlpha = xmlDocument.CreateElement(AlphaRoiNodeName);
            roiAlpha.InnerText = Convert.ToString(_toolRoi.Alpha);
            roiLocation.AppendChild(roiAlpha);

            return roiLocation;
        }

        /// <summary>
        /// Same child layout as the first overload, except that alpha is taken from directionAlpha,
        /// not from _toolRoi.Alpha.
        /// </summary>
        public static XmlElement CreateRoiParamNode(XmlDocument xmlDocument, ROI _toolRoi, string paramAdjustable, double directionAlpha)
        {
            XmlElement roiLocation = xmlDocument.CreateElement(RoiNodeName);

            XmlElement xmlAdjustable = xmlDocument.CreateElement(InputParamAdjustableNodeName);
            xmlAdjustable.InnerText = paramAdjustable;
            roiLocation.AppendChild(xmlAdjustable);

            XmlElement roiX = xmlDocument.CreateElement(XRoiNodeName);
            roiX.InnerText = _toolRoi.RifLocation.X.ToString();
            roiLocation.AppendChild(roiX);

            XmlElement roiY = xmlDocument.CreateElement(YRoiNodeName);
            roiY.InnerText = _toolRoi.RifLocation.Y.ToString();
            roiLocation.AppendChild(roiY);

            XmlElement roiWidth = xmlDocument.CreateElement(WRoiNodeName);
            roiWidth.InnerText = _toolRoi.RifSize.Width.ToString();
            roiLocation.AppendChild(roiWidth);

            XmlElement roiHeigth = xmlDocument.CreateElement(HRoiNodeName);
            roiHeigth.InnerText = _toolRoi.RifSize.Height.ToString();
            roiLocation.AppendChild(roiHeigth);

            XmlElement roiShape = xmlDocument.CreateElement(ShapeRoiNodeName);
            roiShape.InnerText = _toolRoi.Type.ToString();
            roiLocation.AppendChild(roiShape);

            XmlElement roiAlpha = xmlDocument.CreateElement(AlphaRoiNodeName);
            // Convert.ToString(double) uses the current culture, so 12.5 may be written as 12,5.
            roiAlpha.InnerText = Convert.ToString(directionAlpha);
            roiLocation.AppendChild(roiAlpha);

            return roiLocation;
        }

        /// <summary>
        /// Same children as the first overload, placed under an ext_roi element instead of roi.
        /// </summary>
        public static XmlElement CreateExtRoiParamNode(XmlDocument xmlDocument, ROI _toolRoi, string paramAdjustable)
        {
            XmlElement roiLocation = xmlDocument.CreateElement(extRoiNodeName);

            XmlElement xmlAdjustable = xmlDocument.CreateElement(InputParamAdjustableNodeName);
            xmlAdjustable.InnerText = paramAdjustable;
            roiLocation.AppendChild(xmlAdjustable);

            XmlElement roiX = xmlDocument.CreateElement(XRoiNodeName);
            roiX.InnerText = _toolRoi.RifLocation.X.ToString();
            roiLocation.AppendChild(roiX);

            XmlElement roiY = xmlDocument.CreateElement(YRoiNodeName);
            roiY.InnerText = _toolRoi.RifLocation.Y.ToString();
            roiLocation.AppendChild(roiY);

            XmlElement roiWidth = xmlDocument.CreateElement(WRoiNodeName);
            roiWidth.InnerText = _toolRoi.RifSize.Width.ToString();
            roiLocation.AppendChild(roiWidth);

            XmlElement roiHeigth = xmlDocument.CreateElement(HRoiNodeName);
            roiHeigth.InnerText = _toolRoi.RifSize.Height.ToString();
            roiLocation.AppendChild(roiHeigth);

            XmlElement roiShape = xmlDocument.CreateElement(ShapeRoiNodeName);
            roiShape.InnerText = _toolRoi.Type.ToString();
            roiLocation.AppendChild(roiShape);

            XmlElement roiAlpha = xmlDocument.CreateElement(AlphaRoiNodeName);
            roiAlpha.InnerText = Convert.ToString(_toolRoi.Alpha);
            roiLocation.AppendChild(roiAlpha);

            return roiLocation;
        }
        /// <summary>
        /// 모델정보 저장에 사용
        /// </summary>
        /// <param name="xmlDocument"></param>
        /// <param name="_toolRoi"></param>
        /// <returns></returns>
        public static XmlElement CreateRoiParamNode(XmlDocument xmlDocument, ROI _toolRoi)
        {
            // Model Data
            XmlElement roiLocation = xmlDocument.CreateElement(RoiNodeName);

            // This overload has no adjustable child: x comes first, followed by y, width, height,
            // shape and alpha.
            XmlElement roiX = xmlDocument.CreateElement(XRoiNodeName);
            roiX.InnerText = _toolRoi.RifLocation.X.ToString();
            roiLocation.AppendChild(roiX);

            XmlElement roiY = xmlDocument.CreateElement(YRoiNodeName);
            roiY.InnerText = _toolRoi.RifLocation.Y.ToString();
            roiLocation.AppendChild(roiY);

            XmlElement roiWidth = xmlDocument.CreateElement(WRoiNodeName);
            roiWidth.InnerText = _toolRoi.RifSize.Width.ToString();
            roiLocation.AppendChild(roiWidth);

            XmlElement roiHeigth = xmlDocument.CreateElement(HRoiNodeName);
            roiHeigth.InnerText = _toolRoi.RifSize.Height.ToString();
            roiLocation.AppendChild(roiHeigth);

            XmlElement roiShape = xmlDocument.CreateElement(ShapeRoiNodeName);
            roiShape.InnerText = _toolRoi.Type.ToString();
            roiLocation.AppendChild(roiShape);

            XmlElement roiAlpha = xmlDocument.CreateElement(AlphaRoiNodeName);
            roiAlpha.InnerText = Convert.ToString(_toolRoi.Alpha);
            roiLocation.AppendChild(roiAlpha);

            return roiLocation;
        }
        /// <summary>
        /// Builds a param element with name, value and adjustable children in that order. Setting
        /// InnerText escapes markup characters, so values are stored as literal text.
        /// </summary>
        public static XmlElement CreateInputParamNode(XmlDocument xmlDocument, string paramName, string paramValue, string paramAdjustable)
        {
            XmlElement inputParamNode = xmlDocument.CreateElement(InputParamNodeName);
            XmlElement xmlName = xmlDocument.CreateElement(InputParamNameNodeName);
            xmlName.InnerText = paramName;
            inputParamNode.AppendChild(xmlName);
            XmlElement xmlValue = xmlDocument.CreateElement(InputParamValueNodeName);
            xmlValue.InnerText = paramValue;
            inputParamNode.AppendChild(xmlValue);
            XmlElement xmlAdjustable = xmlDocument.CreateElement(InputParamAdjustableNodeName);
            xmlAdjustable.InnerText = paramAdjustable;
            inputParamNode.AppendChild(xmlAdjustable);
            return inputParamNode;
        }
        /// <summary>
        /// 모델정보 저장할 때 사용
        /// </summary>
        /// <param name="xmlDocument"></param>
        /// <param name="paramName"></param>
        /// <param name="paramValue"></param>
        /// <returns></returns>
        public static XmlElement CreateInputParamNode(XmlDocument xmlDocument, string paramName, string paramValue)
        {
            // Two-child form of the overload above, with name and value but no adjustable element.
            XmlElement inputParamNode = xmlDocument.CreateElement(InputParamNodeName);
            XmlElement xmlName = xmlDocument.CreateElement(InputParamNameNodeName);
            xmlName.InnerText = paramName;
            inputParamNode.AppendChild(xmlName);
            XmlElement xmlValue = xmlDocument.CreateElement(InputParamValueNodeName);
            xmlValue.InnerText = paramValue;
            inputParamNode.AppendChild(xmlValue);
            return inputParamNode;
        }

        /// <summary>
        /// Turns a comma into a dot and then parses with the invariant culture, so "3,5" and "3.5"
        /// both give 3.5. A string with both separators, such as "1,234.5", becomes "1.234.5", and
        /// Double.Parse throws FormatException. A null value throws on Replace.
        /// </summary>
        public static double DoubleParser(string value)
        {
            value = value.Replace(',', '.');
            return Double.Parse(value, NumberFormatInfo.InvariantInfo);
        }
        /// <summary>
        /// Float form of DoubleParser, with the same separator handling and the same failures.
        /// </summary>
        public static float FloatParser(string value)
        {
            value = value.Replace(',', '.');
            return float.Parse(value, NumberFormatInfo.InvariantInfo);
        }

        #endregion // READING FUNCTIONS

        /// <summary>
        /// Returns true when mask and val share at least one set bit, not only when all of val's
        /// bits are set. Mask 0b0110 with val 0b0011 gives true, and a zero val always gives false.
        /// </summary>
        public static bool MaskTest(byte mask, byte val)
        {
            return ((mask & val) > (byte)0);
        }
        /// <summary>
        /// Same any-bit test at 16 bits; the 32- and 64-bit overloads below follow the same rule.
        /// </summary>
        public static bool MaskTest(ushort mask, ushort val)
        {
            return ((mask & val) > (ushort)0);
        }
        public static bool MaskTest(uint mask, uint val)
        {
            return ((mask & val) > (uint)0);
        }
        public static bool MaskTest(ulong mask, ulong val)
        {
            return ((mask & val) > (ulong)0);
        }

        /// <summary>
        /// ORs val into mask through ref, so mask 0b0100 with val 0b0001 becomes 0b0101. Setting
        /// bits that are already set changes nothing.
        /// </summary>
        public static void MaskSet(ref byte mask, byte val)
        {
            mask |= val;
        }
        public static void MaskSet(ref ushort mask, ushort val)
        {
            mask |= val;
        }
        public static void MaskSet(ref uint mask, uint val)
        {
            mask |= val;
        }
        public static void MaskSet(ref ulong mask, ulong val)
        {
            mask |= val;
        }

        /// <summary>
        /// Clears every bit of val from mask: 0b0111 with val 0b0010 becomes 0b0101. Clearing bits
        /// that are not set changes nothing.
        /// </summary>
        public static void MaskUnSet(ref byte mask, byte val)
        {
            // ~ promotes a byte to int, so the result must be cast back to byte before the
            // compound assignment compiles.
            mask &= (byte)~val;
        }
        public static void MaskUnSet(ref ushort mask, ushort val)
        {
            mask &= (ushort)~val;
        }
        /// <summary>
        /// uint and ulong keep their type under ~, so these overloads need no cast.
        /// </summary>
        public static void MaskUnSet(ref uint mask, uint val)
        {
            mask &= ~val;
        }
        public static void MaskUnSet(ref ulong mask, ulong val)
        {
            mask &= ~val;
        }
    }
}
