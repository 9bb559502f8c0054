/*
 * Converts between setting names and the one-byte codes kept in a single Hashtable. The static
 * constructor fills the table once, before first use. GetByte looks a name up after upper-casing
 * it, and each Get*AsString method goes the other way with a switch, returning an empty string for
 * a code it does not know. Every non-empty name these methods return is a key of the table, so
 * GetByte turns it back into a code.
 */
using System;
using System.Collections;
using WPFResourceLibrary.Shared;

namespace VisionToolLibrary5
{
    /// <summary>
    /// Maps setting names to the byte codes used for the device and back. Codes restart at 0 in
    /// each group, so one byte has different meanings across groups. Names are unique across all
    /// groups, because Hashtable.Add throws on a duplicate key. Internal: the parts that import both
    /// libraries use the inspection's fuller table, InspManagerDLL.ParamsTable.
    /// </summary>
    internal static class ParamsTable
    {
        /// <summary>
        /// Values are stored as boxed bytes, which GetByte unboxes with (byte). A value boxed as
        /// int would throw InvalidCastException there, hence the (byte) cast on every Add.
        /// </summary>
        static System.Collections.Hashtable codingTable;

        static ParamsTable()
        {
            codingTable = new System.Collections.Hashtable();
            // String-coding group, with ASCII as its only code.
            codingTable.Add("ASCII", (byte)0);
            //resolution
            codingTable.Add("VGA", (byte)0);
            codingTable.Add("QVGA", (byte)1);
            codingTable.Add("QQVGA", (byte)2);

            // Trigger mode codes, matching GetTriggerModeAsString.
            codingTable.Add("CONTINUOUS", (byte)0);
            codingTable.Add("HARDWARE", (byte)1);

            // Trigger polarity codes, matching GetTriggerPolarityAsString.
            codingTable.Add("RISING", (byte)0);
            codingTable.Add("FALLING", (byte)1);
            codingTable.Add("BOTH", (byte)2);

            // Illumination mode codes, matching GetIllModeAsString.
            codingTable.Add("OFF", (byte) 0);
            codingTable.Add("NORMAL", (byte) 1);
            codingTable.Add("POWER", (byte) 2);

            // Tool type codes 0 to 9; the locator types continue at 10 after the ROI shapes.
            codingTable.Add("BRIGHTNESS", (byte) 0); 
            codingTable.Add("CONTRAST", (byte) 1);
            codingTable.Add("PATTERNMATCH", (byte) 2);
            codingTable.Add("CONTOURMATCH", (byte) 3);
            codingTable.Add("EDGECOUNT", (byte) 4);
            codingTable.Add("OCV", (byte) 5);
            codingTable.Add("DATAMATRIX", (byte) 6);
            codingTable.Add("BARCODE", (byte) 7);
            codingTable.Add("POSITION", (byte) 8);
            codingTable.Add("WIDTH", (byte) 9);

            // ROI shape codes, matching GetRoiTypesAsString.
            codingTable.Add("RECTANGULAR", (byte) 0);
            codingTable.Add("CIRCULAR", (byte) 1);
            codingTable.Add("ELLIPTICAL", (byte) 2);
            codingTable.Add("PARALLELOGRAM", (byte) 3);

            codingTable.Add("POSITIONLOCATOR", (byte) 10);
            codingTable.Add("WIDTHLOCATOR", (byte) 11);
            codingTable.Add("PATTERNMATCHLOCATOR", (byte) 12);
            // These two have codes here, but GetToolTypeAsString returns neither name.
            codingTable.Add("SVEPATTERNMATCH", (byte) 13);
            codingTable.Add("SVEPATTERNMATCHLOCATOR", (byte) 14);

            // Parameter data type codes 0 to 13, matching the names GetParamsTypeAsString returns.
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

        }

        /// <summary>
        /// Upper-cases with the current culture, so "qvga" finds QVGA and gives 1. For a name
        /// missing from the table the indexer returns null, and unboxing null throws
        /// NullReferenceException; a null itemName throws as well.
        /// </summary>
        public static byte GetByte(string itemName)
        {
            return (byte)codingTable[itemName.ToUpper()];
        }

        

        /// <summary>
        /// Codes match the resolution group of the table, so GetByte(GetResolutionString(2)) is 2;
        /// 3 and above give an empty string.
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
        /// Code 2 gives BOTH, a key from the polarity group whose code is also 2, so GetByte still
        /// returns 2 for it.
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
                    return "BOTH";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Codes 0, 1 and 2 are reversed, matching the table, which maps BOTH to 2.
        /// </summary>
        public static string GetTriggerPolarityAsString(byte triggerPolarity)
        {
            // Each name here is a table key, so GetByte(GetTriggerPolarityAsString(1)) gives 1
            // back.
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
        
        public static string GetIllModeAsString(byte illMode)
        {
            switch (illMode)
            {

                case 0:
                    return "OFF";
                case 1:
                    return "NORMAL";
                case 2:
                    return "POWER";
                default:
                    return "";
            }
        }

        /// <summary>
        /// The names are the table's keys, so GetByte turns each back into its code. EDGELOCATOR and
        /// BLOBLOCATOR share the codes of POSITIONLOCATOR and WIDTHLOCATOR.
        /// </summary>
        public static string GetToolTypeAsString(int type)
        {
            // The cases compare type with each ToolType member cast to byte, so the result depends
            // on those enum values, not on the table's codes.
            switch (type)
            {
                case (byte)ToolType.BRIGHTNESS:
                    return "BRIGHTNESS";
                case (byte)ToolType.CONTRAST:
                    return "CONTRAST";
                case (byte)ToolType.PATTERNMATCH:
                    return "PATTERNMATCH";
                case (byte)ToolType.CONTOURMATCH:
                    return "CONTOURMATCH";
                case (byte)ToolType.EDGECOUNT:
                    return "EDGECOUNT";
                case (byte)ToolType.OCV:
                    return "OCV";
                case (byte)ToolType.DATAMATRIX:
                    return "DATAMATRIX";
                case (byte)ToolType.BARCODE:
                    return "BARCODE";
                case (byte)ToolType.POSITION:
                    return "POSITION";
                case (byte)ToolType.WIDTH:
                    return "WIDTH";
                case (byte)ToolType.EDGELOCATOR:
                    return "POSITIONLOCATOR";
                case (byte)ToolType.BLOBLOCATOR:
                    return "WIDTHLOCATOR";
                case (byte)ToolType.PATTERNMATCHLOCATOR:
                    return "PATTERNMATCHLOCATOR";
                default:
                    return "";
            }
        }

        public static string GetRoiTypesAsString(int type)
        {
            switch (type)
            {
                // The enum member spelled PARALELLOGRAM maps to the table key PARALLELOGRAM.
                case (byte)RoiTypes.RECTANGULAR:
                    return "RECTANGULAR";
                case (byte)RoiTypes.CIRCULAR:
                    return "CIRCULAR";
                case (byte)RoiTypes.ELLIPTICAL:
                    return "ELLIPTICAL";
                case (byte)RoiTypes.PARALELLOGRAM:
                    return "PARALLELOGRAM";
                default:
                    return "";
            }
        }
        
        public static string GetStringCodingAsString(int type)
        {
            switch (type)
            {
                // Any code other than StringCoding.ASCII gives an empty string.
                case (int)StringCoding.ASCII:
                    return "ASCII";
                default:
                    return "";
            }
        }

        public static string GetParamsTypeAsString(int type)
        {
            // Fourteen names, each a key of the table's data-type group; whether the ParamType
            // values equal those codes depends on the enum.
            switch (type)
            {
                case (int) ParamType.UCHAR:
                    return "UCHAR";
                case (int)ParamType.CHAR:
                    return "CHAR";
                case (int)ParamType.USHORT:
                    return "USHORT";
                case (int)ParamType.SHORT:
                    return "SHORT";
                case (int)ParamType.UINT:
                    return "UINT";
                case (int)ParamType.INT:
                    return "INT";
                case (int)ParamType.ULONG:
                    return "ULONG";
                case (int)ParamType.LONG:
                    return "LONG";
                case (int)ParamType.ULLONG:
                    return "ULLONG";
                case (int)ParamType.LLONG:
                    return "LLONG";
                case (int)ParamType.FLOAT:
                    return "FLOAT";
                case (int)ParamType.LFLOAT:
                    return "LFLOAT";
                case (int)ParamType.DOUBLE:
                    return "DOUBLE";
                case (int)ParamType.LDOUBLE:
                    return "LDOUBLE";
                default:
                    return "";
            }
        }
    }
}
