/*
 * Translates inspection and device settings between their text names and the small numeric codes
 * stored for them. One static Hashtable, filled once by the static constructor and only read
 * afterwards, maps upper-case names to byte codes through GetByte. Most other methods go the other
 * way, each switching over one group's codes to return its name or an empty string. Three parsers
 * turn names back into an image-saving mode, a resolution or a tool type, and they fall back to a
 * default instead of throwing. Codes repeat across groups, since many groups start at 0, so the
 * caller must know which group a name or code belongs to.
 */
namespace InspManagerDLL
{
    using System.Resources;
    using System.Collections;
    using System.Globalization;

    /// <summary>
    /// Holds no per-instance state; the hashtable is the only shared data, and every switch method
    /// works only on its argument.
    /// </summary>
    public static class ParamsTable
    {

        /// <summary>
        /// Maps upper-case names to boxed byte values, so one lookup serves every group at once.
        /// Because every stored value is a boxed byte, GetByte can unbox it with a direct (byte)
        /// cast.
        /// </summary>
        private static System.Collections.Hashtable codingTable;

        /// <summary>
        /// Runs once, before the first use of any member. Hashtable.Add throws ArgumentException on
        /// a key that is already present, so adding a name that is already listed would make type
        /// initialization fail and every later call into the class would throw. Each value must be
        /// added as a byte, because unboxing an int with the (byte) cast in GetByte throws
        /// InvalidCastException.
        /// </summary>
        static ParamsTable()
        {
            codingTable = new Hashtable();

            // Each blank-line block is one group, and numbering restarts in most groups, so 0 here
            // and 0 for VGA or CONTINUOUS are unrelated.
            codingTable.Add("ASCII", (byte)0);
            codingTable.Add("UNICODE", (byte)1);

            codingTable.Add("VGA", (byte)0);
            codingTable.Add("QVGA", (byte)1);
            codingTable.Add("QQVGA", (byte)2);

            codingTable.Add("CONTINUOUS", (byte)0);
            codingTable.Add("HARDWARE", (byte)1);
            codingTable.Add("SOFTWARE", (byte)2);

            codingTable.Add("RISING", (byte)0);
            codingTable.Add("FALLING", (byte)1);
            // BOTH is stored once, as 2. GetEdgeLoactorVariationTypeAsString also returns BOTH,
            // but for code 0, so passing that text to GetByte gives 2, not 0.
            codingTable.Add("BOTH", (byte)2);

            codingTable.Add("OFF", (byte)0);
            codingTable.Add("NORMAL", (byte)1);
            codingTable.Add("PWR", (byte)2);

            codingTable.Add("BRIGHTNESS", (byte)0);
            codingTable.Add("CONTRAST", (byte)1);
            codingTable.Add("PATTERNMATCH", (byte)2);
            codingTable.Add("CONTOURMATCH", (byte)3);
            // The spaced spellings are extra keys with the same codes as the unspaced ones, so
            // GetByte("Pattern Match") and GetByte("PATTERNMATCH") both give 2.
            // GetToolTypeFromString accepts only the unspaced forms.
            codingTable.Add("PATTERN MATCH", (byte)2);
            codingTable.Add("CONTOUR MATCH", (byte)3);
            codingTable.Add("EDGECOUNT", (byte)4);
            codingTable.Add("OCV", (byte)5);
            codingTable.Add("DATAMATRIX", (byte)6);
            codingTable.Add("BARCODE", (byte)7);
            codingTable.Add("POSITION", (byte)8);
            codingTable.Add("WIDTH", (byte)9);
            // The ROI shapes restart at 0 in the middle of this block, so RECTANGULAR shares 0
            // with BRIGHTNESS. The tool-style codes then go on at 10, after WIDTH's 9.
            codingTable.Add("RECTANGULAR", (byte)0);
            codingTable.Add("CIRCULAR", (byte)1);
            codingTable.Add("ELLIPTICAL", (byte)2);
            codingTable.Add("PARALLELOGRAM", (byte)3);
            codingTable.Add("POSITIONLOCATOR", (byte)10);
            codingTable.Add("WIDTHLOCATOR", (byte)11);
            codingTable.Add("PATTERNMATCHLOCATOR", (byte)12);
            codingTable.Add("SVEPATTERNMATCH", (byte)13);
            codingTable.Add("SVEPATTERNMATCHLOCATOR", (byte)14);
            codingTable.Add("SHAPEMATCH", (byte)15);
            codingTable.Add("SHAPEMATCHLOCATOR", (byte)16);
            codingTable.Add("TEMPLATEMATCH", (byte)17);
            codingTable.Add("TEMPLATEMATCHLOCATOR", (byte)18);

            codingTable.Add("BOBJECT", (byte)0);
            codingTable.Add("DOBJECT", (byte)1);

            // These ten names and codes are the same pairs that GetOutputModeAsString returns, so
            // a name from that method maps back to its code here.
            codingTable.Add("DISABLED", (byte)0);
            codingTable.Add("TOGGLE", (byte)1);
            codingTable.Add("PART_DETECT", (byte)2);
            codingTable.Add("PART_PASS", (byte)3);
            codingTable.Add("PART_FAIL", (byte)4);
            codingTable.Add("BUSY_READY", (byte)5);
            codingTable.Add("ERROR", (byte)6);
            codingTable.Add("TOOL_POSITION", (byte)7);
            codingTable.Add("TRIGGER_OVERRUN", (byte)8);
            codingTable.Add("DELAY_OVERRUN", (byte)9);

            codingTable.Add("POSITIVE", (byte)0);
            codingTable.Add("NEGATIVE", (byte)1);
            // The gate codes 20 to 27 are the ones the logical tools write and GetOutputLogicAsString reads.
            codingTable.Add("AND", (byte)20);
            codingTable.Add("OR", (byte)21);
            codingTable.Add("XOR", (byte)22);
            codingTable.Add("NAND", (byte)23);
            codingTable.Add("NOR", (byte)24);
            codingTable.Add("XNOR", (byte)25);
            codingTable.Add("NOT", (byte)26);
            codingTable.Add("MAJORITY", (byte)27);

            // The codes jump from FRAME's 14 to BOOL's 20, leaving 15 to 19 unused.
            // GetParamsTypeAsString has no case for 14, so FRAME does not come back from it as a
            // name.
            codingTable.Add("UCHAR", (byte)0);
            codingTable.Add("CHAR", (byte)1);
            codingTable.Add("USHORT", (byte)2);
            codingTable.Add("SHORT", (byte)3);
            codingTable.Add("UINT", (byte)4);
            codingTable.Add("INT", (byte)5);
            codingTable.Add("ULONG", (byte)6);
            codingTable.Add("LONG", (byte)7);
            codingTable.Add("ULLONG", (byte)8);
            codingTable.Add("LLONG", (byte)9);
            codingTable.Add("FLOAT", (byte)10);
            codingTable.Add("LFLOAT", (byte)11);
            codingTable.Add("DOUBLE", (byte)12);
            codingTable.Add("LDOUBLE", (byte)13);
            codingTable.Add("FRAME", (byte)14);
            codingTable.Add("BOOL", (byte)20);

            codingTable.Add("OBJ_BASIC", (byte)0);
            codingTable.Add("OBJ_ADVANCED", (byte)1);
            codingTable.Add("ID", (byte)2);
            codingTable.Add("SVS1", (byte)3);
            codingTable.Add("DMX", (byte)4);
            codingTable.Add("COLOR", (byte)5);
            // 0xFF is 255, the code GetModelType turns into PRO. GetModelType also returns PRO_ENC
            // for 20, but the table has no PRO_ENC key.
            codingTable.Add("PRO", (byte)0xFF);
            codingTable.Add("TALRONOR", (byte)10);
            codingTable.Add("VSC", (byte)11);

            // These three pairs match GetParityAsString, so parity names and codes map both ways.
            codingTable.Add("NONE", (byte)0);
            codingTable.Add("EVEN", (byte)1);
            codingTable.Add("ODD", (byte)2);
        }

        /// <summary>
        /// Gives the code for a name from any group, ignoring case. Which group the number belongs
        /// to depends on the name passed, not on this method.
        /// </summary>
        public static byte GetByte(string itemName)
        {
            // The name is upper-cased first because every key is stored in upper case: "qvga"
            // becomes "QVGA" and gives 1. For a name with no key the indexer returns null, and
            // unboxing null with the cast throws NullReferenceException. A null itemName throws
            // before the lookup.
            return (byte)(codingTable[itemName.ToUpper()]);
        }
        /// <summary>
        /// Covers codes 0 to 9, the same pairs as the output-mode block of the table. Any other
        /// byte gives an empty string, not an exception.
        /// </summary>
        public static string GetOutputModeAsString(byte modeValue)
        {
            switch (modeValue)
            {
                case 0:
                    return "DISABLED";
                case 1:
                    return "TOGGLE";
                case 2:
                    return "PART_DETECT";
                case 3:
                    return "PART_PASS";
                case 4:
                    return "PART_FAIL";
                case 5:
                    return "BUSY_READY";
                case 6:
                    return "ERROR";
                case 7:
                    return "TOOL_POSITION";
                case 8:
                    return "TRIGGER_OVERRUN";
                case 9:
                    return "DELAY_OVERRUN";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Codes 0 to 5 give image-saving names. Turn them back into a mode with
        /// GetImgSavingModeFromString, not GetByte: the table has no ALL key and stores
        /// TOOL_POSITION as 7, not 5.
        /// </summary>
        public static string GetImgSavingModeAsString(byte modeValue)
        {
            switch (modeValue)
            {
                case 0:
                    return "DISABLED";
                case 1:
                    return "ALL";
                case 2:
                    return "PART_DETECT";
                case 3:
                    return "PART_PASS";
                case 4:
                    return "PART_FAIL";
                case 5:
                    return "TOOL_POSITION";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Compares the upper-cased input with each name in turn, so "part_fail" and "Part_Fail"
        /// both give S_PART_FAIL. A null mode throws on the first ToUpper.
        /// </summary>
        public static VisionToolLibrary5.IMG_SAVING_MODES GetImgSavingModeFromString(string mode)
        {
            if (mode.ToUpper().Equals("DISABLED"))
                return VisionToolLibrary5.IMG_SAVING_MODES.DISABLED;

            if (mode.ToUpper().Equals("ALL"))
                return VisionToolLibrary5.IMG_SAVING_MODES.ALL;

            if (mode.ToUpper().Equals("PART_DETECT"))
                return VisionToolLibrary5.IMG_SAVING_MODES.S_PART_DETECT;

            if (mode.ToUpper().Equals("PART_PASS"))
                return VisionToolLibrary5.IMG_SAVING_MODES.S_PART_PASS;

            if (mode.ToUpper().Equals("PART_FAIL"))
                return VisionToolLibrary5.IMG_SAVING_MODES.S_PART_FAIL;

            if (mode.ToUpper().Equals("TOOL_POSITION"))
                return VisionToolLibrary5.IMG_SAVING_MODES.S_TOOL_POSITION;

            // Unknown text, including an empty string, gives DISABLED. The result cannot tell an
            // explicit "DISABLED" apart from unrecognized input.
            return VisionToolLibrary5.IMG_SAVING_MODES.DISABLED;
        }

        /// <summary>
        /// Returns the same two names the table maps to 0 and 1, so either direction can be used
        /// for activation logic.
        /// </summary>
        public static string GetOutputActivationLogicAsString(byte modeValue)
        {
            switch (modeValue)
            {
                case 0:
                    return "POSITIVE";
                case 1:
                    return "NEGATIVE";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Returns names only for codes 20 to 27. Every other value gives an empty string.
        /// </summary>
        public static string GetOutputLogicAsString(byte modeValue)
        {
            switch (modeValue)
            {
                case 20:
                    return "AND";
                case 21:
                    return "OR";
                case 22:
                    return "XOR";
                case 23:
                    return "NAND";
                case 24:
                    return "NOR";
                case 25:
                    return "XNOR";
                case 26:
                    return "NOT";
                case 27:
                    return "MAJORITY";
                default:
                    return "";
            }
        }
        /// <summary>
        /// Returns display text in mixed case. None of it except BOTH is a table key, so these
        /// strings cannot go back through GetByte.
        /// </summary>
        public static string GetEdgeLoactorVariationTypeAsString(byte varType)
        {
            switch (varType)
            {
                case 0:
                    return "BOTH";
                case 1:
                    return "White To Black";
                case 2:
                    return "Black To White";
                case 3:
                    return "Auto";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Returns display words for codes 0 and 1. Neither word is a table key.
        /// </summary>
        public static string GetContourMatchObjTypeAsString(byte objType)
        {
            switch (objType)
            {
                case 0:
                    return "Bright";
                case 1:
                    return "Dark";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Gives the same three names the table maps to 0, 1 and 2, so a name from here goes back
        /// through GetByte or GetResolutionFromString.
        /// </summary>
        public static string GetResolutionString(byte resolution)
        {
            switch (resolution)
            {
                case 0:
                    return "VGA";
                case 1:
                    return "QVGA";
                case 2:
                    return "QQVGA";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Matches without regard to case and returns an int, unlike GetByte, which returns a byte.
        /// Example: "qqvga" upper-cases to "QQVGA" and gives 2.
        /// </summary>
        public static int GetResolutionFromString(string resolution)
        {
            if (resolution.ToUpper().Equals("VGA"))
                return 0;
            if (resolution.ToUpper().Equals("QVGA"))
                return 1;
            if (resolution.ToUpper().Equals("QQVGA"))
                return 2;

            // Unrecognized text gives 0, the same result as "VGA". A null resolution throws on the
            // first ToUpper.
            return 0;
        }

        /// <summary>
        /// Codes 0 to 2 match the trigger-mode block of the table. Any other byte gives an empty
        /// string.
        /// </summary>
        public static string GetTriggerModeAsString(byte triggerMode)
        {
            switch (triggerMode)
            {
                case 0:
                    return "CONTINUOUS";
                case 1:
                    return "HARDWARE";
                case 2:
                    return "SOFTWARE";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Codes 0 to 2 match the trigger-polarity block of the table. BOTH is the key shared with
        /// the edge variation text.
        /// </summary>
        public static string GetTriggerPolarityAsString(byte triggerPolarity)
        {
            switch (triggerPolarity)
            {
                case 0:
                    return "RISING";
                case 1:
                    return "FALLING";
                case 2:
                    return "BOTH";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Codes 0 to 2 match the OFF, NORMAL and PWR block of the table.
        /// </summary>
        public static string GetIllModeAsString(byte illMode)
        {
            switch (illMode)
            {
                case 0:
                    return "OFF";
                case 1:
                    return "NORMAL";
                case 2:
                    return "PWR";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Maps each listed enum member to its upper-case name. Any member not listed, such as
        /// NONE, gives an empty string. Several of these names, such as QRCODE, DATAMATRIXLOCATOR
        /// and SHAPEMATCHCOUNTER, have no table key, so GetByte would throw on them.
        /// </summary>
        public static string GetToolTypeAsString(WPFResourceLibrary.Shared.ToolType type)
        {
            switch (type)
            {
                case WPFResourceLibrary.Shared.ToolType.BRIGHTNESS:
                    return "BRIGHTNESS";
                case WPFResourceLibrary.Shared.ToolType.CONTRAST:
                    return "CONTRAST";
                case WPFResourceLibrary.Shared.ToolType.PATTERNMATCH:
                    return "PATTERNMATCH";
                case WPFResourceLibrary.Shared.ToolType.CONTOURMATCH:
                    return "CONTOURMATCH";
                case WPFResourceLibrary.Shared.ToolType.EDGECOUNT:
                    return "EDGECOUNT";
                // OPENCV is written as "OCV", and GetToolTypeFromString maps "OCV" back to OPENCV,
                // so the pair round-trips. Through GetByte, "OCV" gives the byte 5.
                case WPFResourceLibrary.Shared.ToolType.OPENCV:
                    return "OCV";
                case WPFResourceLibrary.Shared.ToolType.DATAMATRIX:
                    return "DATAMATRIX";
                case WPFResourceLibrary.Shared.ToolType.DATAMATRIXLOCATOR:
                    return "DATAMATRIXLOCATOR";
                case WPFResourceLibrary.Shared.ToolType.QRCODE:
                    return "QRCODE";
                case WPFResourceLibrary.Shared.ToolType.QRCODELOCATOR:
                    return "QRCODELOCATOR";
                case WPFResourceLibrary.Shared.ToolType.BARCODE:
                    return "BARCODE";
                case WPFResourceLibrary.Shared.ToolType.BARCODELOCATOR:
                    return "BARCODELOCATOR";
                case WPFResourceLibrary.Shared.ToolType.POSITION:
                    return "POSITION";
                case WPFResourceLibrary.Shared.ToolType.WIDTH:
                    return "WIDTH";
                case WPFResourceLibrary.Shared.ToolType.POSITIONLOCATOR:
                    return "POSITIONLOCATOR";
                case WPFResourceLibrary.Shared.ToolType.PATTERNMATCHLOCATOR:
                    return "PATTERNMATCHLOCATOR";
                case WPFResourceLibrary.Shared.ToolType.SVEPATTERNMATCH:
                    return "SVEPATTERNMATCH";
                case WPFResourceLibrary.Shared.ToolType.SVEPATTERNMATCHLOCATOR:
                    return "SVEPATTERNMATCHLOCATOR";
                case WPFResourceLibrary.Shared.ToolType.SHAPEMATCHCOUNTER:
                    return "SHAPEMATCHCOUNTER";
                case WPFResourceLibrary.Shared.ToolType.SHAPEMATCHQUALITY:
                    return "SHAPEMATCHQUALITY";
                case WPFResourceLibrary.Shared.ToolType.SHAPEMATCHLOCATOR:
                    return "SHAPEMATCHLOCATOR";
                case WPFResourceLibrary.Shared.ToolType.TEMPLATEMATCH:
                    return "TEMPLATEMATCH";
                case WPFResourceLibrary.Shared.ToolType.TEMPLATEMATCHLOCATOR:
                    return "TEMPLATEMATCHLOCATOR";
                case WPFResourceLibrary.Shared.ToolType.OCR:
                    return "OCR";
                case WPFResourceLibrary.Shared.ToolType.AND:
                    return "AND";
                case WPFResourceLibrary.Shared.ToolType.OR:
                    return "OR";
                case WPFResourceLibrary.Shared.ToolType.XOR:
                    return "XOR";
                case WPFResourceLibrary.Shared.ToolType.XNOR:
                    return "XNOR";
                case WPFResourceLibrary.Shared.ToolType.NAND:
                    return "NAND";
                case WPFResourceLibrary.Shared.ToolType.NOR:
                    return "NOR";
                case WPFResourceLibrary.Shared.ToolType.NOT:
                    return "NOT";
                case WPFResourceLibrary.Shared.ToolType.MAJORITY:
                    return "MAJORITY";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Inverse of GetToolTypeAsString: every name that method returns is matched here, so enum
        /// to string and back gives the same member. The input is upper-cased for each comparison,
        /// so case does not matter. Each test is an exact Equals, so PATTERNMATCHLOCATOR never
        /// matches the PATTERNMATCH branch.
        /// </summary>
        public static WPFResourceLibrary.Shared.ToolType GetToolTypeFromString(string type)
        {
            if (type.ToUpper().Equals("BRIGHTNESS"))
                return WPFResourceLibrary.Shared.ToolType.BRIGHTNESS;

            if (type.ToUpper().Equals("CONTRAST"))
                return WPFResourceLibrary.Shared.ToolType.CONTRAST;

            if (type.ToUpper().Equals("CONTOURMATCH"))
                return WPFResourceLibrary.Shared.ToolType.CONTOURMATCH;

            if (type.ToUpper().Equals("EDGECOUNT"))
                return WPFResourceLibrary.Shared.ToolType.EDGECOUNT;

            // "OCV" is the only accepted spelling for OPENCV. The text "OPENCV" falls through to
            // NONE.
            if (type.ToUpper().Equals("OCV"))
                return WPFResourceLibrary.Shared.ToolType.OPENCV;

            if (type.ToUpper().Equals("DATAMATRIX"))
                return WPFResourceLibrary.Shared.ToolType.DATAMATRIX;

            if (type.ToUpper().Equals("DATAMATRIXLOCATOR"))
                return WPFResourceLibrary.Shared.ToolType.DATAMATRIXLOCATOR;

            if (type.ToUpper().Equals("QRCODE"))
                return WPFResourceLibrary.Shared.ToolType.QRCODE;

            if (type.ToUpper().Equals("QRCODELOCATOR"))
                return WPFResourceLibrary.Shared.ToolType.QRCODELOCATOR;

            if (type.ToUpper().Equals("BARCODE"))
                return WPFResourceLibrary.Shared.ToolType.BARCODE;

            if (type.ToUpper().Equals("BARCODELOCATOR"))
                return WPFResourceLibrary.Shared.ToolType.BARCODELOCATOR;

            if (type.ToUpper().Equals("POSITION"))
                return WPFResourceLibrary.Shared.ToolType.POSITION;

            if (type.ToUpper().Equals("WIDTH"))
                return WPFResourceLibrary.Shared.ToolType.WIDTH;

            if (type.ToUpper().Equals("POSITIONLOCATOR"))
                return WPFResourceLibrary.Shared.ToolType.POSITIONLOCATOR;

            if (type.ToUpper().Equals("PATTERNMATCHLOCATOR"))
                return WPFResourceLibrary.Shared.ToolType.PATTERNMATCHLOCATOR;

            if (type.ToUpper().Equals("PATTERNMATCH"))
                return WPFResourceLibrary.Shared.ToolType.PATTERNMATCH;

            if (type.ToUpper().Equals("SVEPATTERNMATCH"))
                return WPFResourceLibrary.Shared.ToolType.SVEPATTERNMATCH;

            if (type.ToUpper().Equals("SVEPATTERNMATCHLOCATOR"))
                return WPFResourceLibrary.Shared.ToolType.SVEPATTERNMATCHLOCATOR;

            if (type.ToUpper().Equals("SHAPEMATCHCOUNTER"))
                return WPFResourceLibrary.Shared.ToolType.SHAPEMATCHCOUNTER;

            if (type.ToUpper().Equals("SHAPEMATCHQUALITY"))
                return WPFResourceLibrary.Shared.ToolType.SHAPEMATCHQUALITY;

            if (type.ToUpper().Equals("SHAPEMATCHLOCATOR"))
                return WPFResourceLibrary.Shared.ToolType.SHAPEMATCHLOCATOR;

            if (type.ToUpper().Equals("TEMPLATEMATCH"))
                return WPFResourceLibrary.Shared.ToolType.TEMPLATEMATCH;

            if (type.ToUpper().Equals("TEMPLATEMATCHLOCATOR"))
                return WPFResourceLibrary.Shared.ToolType.TEMPLATEMATCHLOCATOR;

            if (type.ToUpper().Equals("OCR"))
                return WPFResourceLibrary.Shared.ToolType.OCR;

            if (type.ToUpper().Equals("AND"))
                return WPFResourceLibrary.Shared.ToolType.AND;

            if (type.ToUpper().Equals("OR"))
                return WPFResourceLibrary.Shared.ToolType.OR;

            if (type.ToUpper().Equals("XOR"))
                return WPFResourceLibrary.Shared.ToolType.XOR;

            if (type.ToUpper().Equals("XNOR"))
                return WPFResourceLibrary.Shared.ToolType.XNOR;

            if (type.ToUpper().Equals("NAND"))
                return WPFResourceLibrary.Shared.ToolType.NAND;

            if (type.ToUpper().Equals("NOR"))
                return WPFResourceLibrary.Shared.ToolType.NOR;

            if (type.ToUpper().Equals("NOT"))
                return WPFResourceLibrary.Shared.ToolType.NOT;

            if (type.ToUpper().Equals("MAJORITY"))
                return WPFResourceLibrary.Shared.ToolType.MAJORITY;

            // Unrecognized or empty text gives NONE, which GetToolTypeAsString turns into an empty
            // string. A null type throws on the first ToUpper.
            return WPFResourceLibrary.Shared.ToolType.NONE;
        }

        /// <summary>
        /// Takes an int, not a byte. Codes 0 to 3 match the ROI shape keys in the table, and any
        /// other value, including a negative one, gives an empty string.
        /// </summary>
        public static string GetRoiTypesAsString(int type)
        {
            switch (type)
            {
                case 0:
                    return "RECTANGULAR";
                case 1:
                    return "CIRCULAR";
                case 2:
                    return "ELLIPTICAL";
                case 3:
                    return "PARALLELOGRAM";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Codes 0 and 1 match the ASCII and UNICODE keys at the top of the table.
        /// </summary>
        public static string GetStringCodingAsString(int type)
        {
            switch (type)
            {
                case 0:
                    return "ASCII";
                case 1:
                    return "UNICODE";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Covers 0 to 13 and 20, the same pairs as the parameter-type block apart from FRAME. For
        /// example 12 gives DOUBLE, and GetByte("double") gives 12 back. Values 14 to 19 and
        /// anything above 20 give an empty string.
        /// </summary>
        public static string GetParamsTypeAsString(int type)
        {
            switch (type)
            {
                case 0:
                    return "UCHAR";
                case 1:
                    return "CHAR";
                case 2:
                    return "USHORT";
                case 3:
                    return "SHORT";
                case 4:
                    return "UINT";
                case 5:
                    return "INT";
                case 6:
                    return "ULONG";
                case 7:
                    return "LONG";
                case 8:
                    return "ULLONG";
                case 9:
                    return "LLONG";
                case 10:
                    return "FLOAT";
                case 11:
                    return "LFLOAT";
                case 12:
                    return "DOUBLE";
                case 13:
                    return "LDOUBLE";
                case 20:
                    return "BOOL";
                default:
                    return "";
            }
        }

        /// <summary>
        /// The codes are not contiguous: 0 to 5, 10, 11, 20 and 255. The order of the cases does
        /// not affect the result. Any other byte gives an empty string.
        /// </summary>
        public static string GetModelType(byte modelType)
        {
            switch (modelType)
            {
                case 0: return "OBJ_BASIC";
                case 1: return "OBJ_ADVANCED";
                case 2: return "ID";
                case 3: return "SVS1";
                case 4: return "DMX";
                case 5: return "COLOR";
                case 20: return "PRO_ENC";
                case 255: return "PRO";
                case 10: return "TALRONOR";
                case 11: return "VSC";
                default: return "";
            }
        }

        /// <summary>
        /// Uses the same codes as the plain overload, but each name is used as a resource key and
        /// the localized text is returned. If a key has no entry in the resources,
        /// ResourceManager.GetString returns null rather than the key. A null culture makes the
        /// lookup use the current UI culture.
        /// </summary>
        public static string GetModelType(byte modelType, CultureInfo culture)
        {
            // A new ResourceManager is built on every call, against resources embedded in this
            // assembly under the given base name. If no resources with that name can be found,
            // GetString throws MissingManifestResourceException.
            ResourceManager resourceMgr = new System.Resources.ResourceManager("InspmanagerDLL.Labels.DS.SVSInspection.culture", typeof(ParamsTable).Assembly);
            switch (modelType)
            {
                case 0: return resourceMgr.GetString("OBJ_BASIC", culture);
                case 1: return resourceMgr.GetString("OBJ_ADVANCED", culture);
                case 2: return resourceMgr.GetString("ID", culture);
                case 3: return resourceMgr.GetString("SVS1", culture);
                case 4: return resourceMgr.GetString("DMX", culture);
                case 5: return resourceMgr.GetString("COLOR", culture);
                case 20: return resourceMgr.GetString("PRO_ENC", culture);
                case 255: return resourceMgr.GetString("PRO", culture);
                case 10: return resourceMgr.GetString("TALRONOR", culture);
                case 11: return resourceMgr.GetString("VSC", culture);
                // Unknown codes give an empty string without touching the resources, just like the
                // plain overload.
                default: return "";
            }
        }

        /// <summary>
        /// Codes 0 to 2 match the parity block at the end of the table. Any other byte gives an
        /// empty string.
        /// </summary>
        public static string GetParityAsString(byte parity)
        {
            switch (parity)
            {
                case 0:
                    return "NONE";
                case 1:
                    return "EVEN";
                case 2:
                    return "ODD";
                default:
                    return "";
            }
        }

    }
}
