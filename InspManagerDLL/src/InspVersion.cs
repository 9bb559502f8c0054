/*
 * Represents a version as two bytes, MaxVersion then MinVersion, and converts it to and from the
 * text form "Max.Min", a two-byte stream block and the inner text of an XML element. Its static
 * string comparison is what the rest of the library calls to choose between stream and XML
 * layouts, using values such as "2.2" or "3.0". Comparison parses each part as a byte, so parts
 * are compared as numbers, not as text.
 */
using System;
using System.Xml;
using VisionToolLibrary5.Utils;

namespace InspManagerDLL
{
    /// <summary>
    /// Summary description for InspVersion.
    /// </summary>
    public class InspVersion
    {
        // Byte-stream versions the tool elements switch on, as "Max.Min" strings.
        public const string VERSION_1_0 = "1.0";
        public const string VERSION_1_2 = "1.2";
        public const string VERSION_2_0 = "2.0";
        public const string VERSION_2_1 = "2.1";
        public const string VERSION_2_2 = "2.2";
        public const string VERSION_3_0 = "3.0";

        // Элемент структуры данных для хранения параметров версии проекта.
        public byte MaxVersion;
        public byte MinVersion;

        /******************************
         * InspVersion
         ******************************/
        public InspVersion()
        {
            // The default version is 1.0, the same as InitializeDefaultParams.
            MaxVersion = 1;
            MinVersion = 0;
        }

        public InspVersion(byte maxVersion, byte minVersion)
        {
            MaxVersion = maxVersion;
            MinVersion = minVersion;
        }

        public InspVersion(int maxVersion, int minVersion)
        {
            // Byte.Parse throws for values outside 0 to 255 instead of wrapping them.
            MaxVersion = Byte.Parse(maxVersion.ToString());
            MinVersion = Byte.Parse(minVersion.ToString());
        }

        /****************
         * ToString
         ****************/
        public override string ToString()
        {
            return (MaxVersion.ToString() + "." + MinVersion.ToString());
        }

        /******************************
         * InitializeDefaultParams
         ******************************/
        public void InitializeDefaultParams()
        {
            MaxVersion = 1;
            MinVersion = 0;
        }

        /********************
        * GetParamsAsStream
        *******************/
        public bool GetParamsAsStream(ref byte[] stream, ref int offset)
        {
            // Check the input stream parameter.
            if (stream == null || stream.Length < (2) || offset > stream.Length - 2)
            {
                return (false);
            }

            // Two bytes, first part then second part, matching the order SetParamsFromStream reads
            // them in.
            stream[offset++] = MaxVersion;
            stream[offset++] = MinVersion;

            return (true);
        }

        /********************
        * SetParamsFromStream
        ********************/
        public bool SetParamsFromStream(ref byte[] stream, ref int offset)
        {
            if (stream == null || stream.Length < (2) || offset > (stream.Length - 2))
            {
                return (false);
            }

            MaxVersion = stream[offset++];
            MinVersion = stream[offset++];

            return (true);
        }

        /********************
        * GetParamsAsXmlNode
        ********************/
        public bool GetParamsAsXmlNode(ref XmlDocument xmlDocument, ref XmlElement versionNode)
        {
            // Check the input parameters.
            if (xmlDocument == null || versionNode == null)
            {
                return (false);
            }

            // Replaces the element's contents with the "Max.Min" text from ToString, such as
            // "2.1".
            versionNode.InnerText = ToString();

            return (true);
        }

        /**********************
        * SetParamsFromXmlNode
        **********************/
        public bool SetParamsFromXmlNode(ref XmlElement versionNode)
        {
            if (versionNode == null)
            {
                return (false);
            }

            // The text needs at least one dot: "3" makes strArray[1] throw, while extra parts are
            // ignored. Each part must parse as a byte.
            string[] strArray = versionNode.InnerText.Split('.');

            MaxVersion = Byte.Parse(strArray[0]);
            MinVersion = Byte.Parse(strArray[1]);

            return (true);
        }


        static public InspVersion GetVersionFromString(string version)
        {
            InspVersion version_result = new InspVersion();

            // For example, "1.2.3" yields 1.2, "3" throws on the missing second part, and a null
            // string throws on Split.
            String[] strArray = version.Split('.');

            version_result.MaxVersion = Byte.Parse(strArray[0]);
            version_result.MinVersion = Byte.Parse(strArray[1]);

            return version_result;
        }

        static public int CompareVersions(InspVersion v1, InspVersion v2)
        {
            // Compares the first part, and the second part only if the first parts are equal.
            // "2.10" against "2.9" gives 1 because 10 > 9, and "2.2" against "3.0" gives -1.
            if (v1.MaxVersion > v2.MaxVersion)
            {
                return (1);
            }
            else if (v1.MaxVersion == v2.MaxVersion)
            {
                if (v1.MinVersion > v2.MinVersion)
                {
                    return (1);
                }
                else if (v1.MinVersion == v2.MinVersion)
                {
                    return (0);
                }
                else
                {
                    return (-1);
                }
            }
            else
            {
                return (-1);
            }
        }

        static public int CompareVersions(string v1, string v2)
        {
            // Both strings are parsed on every call, so malformed text throws here rather than
            // producing a result.
            return (CompareVersions(GetVersionFromString(v1), GetVersionFromString(v2)));
        }
    }

}
