/*
 * Maps firmware version strings and product codes to bytestream versions, model types and layout
 * numbers, and decides which update routine applies between two firmware versions. Three
 * Hashtables, filled once in the static constructor, serve the lookups. Each lookup upper-cases
 * its key and returns the table value when present; otherwise it falls back to a default or, for
 * bytestream versions, to fields of the version string itself. The other methods split version
 * strings on dots and test prefixes, suffixes and numeric fields, and
 * CalculateFirmwareUpdateRoutine combines them into one result code.
 */
using System;
using System.Globalization;
using System.Resources;

namespace InspManagerDLL
{
    public static class Versions
    {
        /// <summary>
        /// Keys mix firmware versions, one "TALRONOR.2.16.00" entry and product codes. Firmware
        /// keys map to a bytestream version and product-code keys to a firmware version, so
        /// "627003110" looked up here yields "0.0.3B". Hashtable gives null for a missing key,
        /// which is what each lookup tests.
        /// </summary>
        static System.Collections.Hashtable codingTable;
        /// <summary>
        /// Product codes, firmware versions and bytestream versions share this one key space, which
        /// is why both the FromFw and the FromBs lookups read it.
        /// </summary>
        static System.Collections.Hashtable modelTypeTable;
        /// <summary>
        /// Values are boxed ints, unboxed with an (int) cast on read.
        /// </summary>
        static System.Collections.Hashtable layoutTable;

        static Versions()
        {
            #region Firwmare Product Code Coding Table

            // Hashtable.Add throws on a repeated key. In this static constructor, that would make
            // every use of Versions fail with a TypeInitializationException, so each new entry
            // needs a fresh key.
            codingTable = new System.Collections.Hashtable();
            modelTypeTable = new System.Collections.Hashtable();
            layoutTable = new System.Collections.Hashtable();

            codingTable.Add("0.0.2B", "1.0");
            codingTable.Add("0.0.3B", "1.0");
            codingTable.Add("0.0.4B", "1.0");
            codingTable.Add("0.0.4C", "1.0");
            codingTable.Add("0.0.5", "1.2");
            codingTable.Add("0.0.5B", "2.1");
            codingTable.Add("0.0.6B", "2.1");
            codingTable.Add("0.0.1A", "2.0");
            codingTable.Add("0.0.1B", "2.0");
            codingTable.Add("0.0.1C", "2.0");

            codingTable.Add("TALRONOR.2.16.00", "2.1");

            codingTable.Add("627003110", "0.0.3B");
            codingTable.Add("627003111", "0.0.4B");
            codingTable.Add("627003113", "0.0.4C");
            codingTable.Add("627003114", "0.0.5");
            codingTable.Add("627003120B", "0.0.6B");
            codingTable.Add("624010001B", "0.0.1B");

            modelTypeTable.Add("627003110", "OBJ_BASIC");
            modelTypeTable.Add("627003111", "OBJ_BASIC");
            modelTypeTable.Add("627003113", "OBJ_BASIC");
            modelTypeTable.Add("627003114", "OBJ_BASIC");
            modelTypeTable.Add("627003120B", "OBJ_BASIC");
            modelTypeTable.Add("624010001B", "SVS1");

            modelTypeTable.Add("0.0.2B", "OBJ_BASIC");
            modelTypeTable.Add("0.0.3B", "OBJ_BASIC");
            modelTypeTable.Add("0.0.4B", "OBJ_BASIC");
            modelTypeTable.Add("0.0.4C", "OBJ_BASIC");
            modelTypeTable.Add("0.0.5B", "OBJ_BASIC");
            modelTypeTable.Add("0.0.6B", "OBJ_BASIC");
            modelTypeTable.Add("0.0.5", "OBJ_BASIC");
            modelTypeTable.Add("0.0.1A", "SVS1");
            modelTypeTable.Add("0.0.1B", "SVS1");
            modelTypeTable.Add("0.0.1C", "SVS1");

            modelTypeTable.Add("1.0", "OBJ_BASIC");
            modelTypeTable.Add("1.2", "OBJ_BASIC");
            modelTypeTable.Add("2.0", "SVS1");
            modelTypeTable.Add("2.1", "OBJ_BASIC");
            modelTypeTable.Add("2.2", "OBJ_ADVANCED");

            layoutTable.Add("0.0.2B", 0);
            layoutTable.Add("0.0.3B", 0);
            layoutTable.Add("0.0.4B", 0);
            layoutTable.Add("0.0.5B", 0);
            layoutTable.Add("0.0.5", 0);
            layoutTable.Add("0.0.6B", 1);
            layoutTable.Add("2.1", 1);
            layoutTable.Add("2.2", 1);
            layoutTable.Add("1.0", 0);
            layoutTable.Add("1.2", 0);
            layoutTable.Add("2.0", 0);

            #endregion
        }

        public static string GetBytestreamVersion(string ipcVersion)
        {
            if (codingTable[ipcVersion.ToUpper()] != null)
                return (string)codingTable[ipcVersion.ToUpper()];
            string[] SubVersions = ipcVersion.Split('.');
            if (SubVersions.Length >= 4)
                return SubVersions[1] + "." + SubVersions[2];

            return "";
        }

        // Metodo deprecato! Utilizzare Versions.GetBytestreamVersionFromFwVersion()
        static string GetFirmwareVersion(string fwCode)
        {
            // Reads codingTable only, with no field-split fallback, and returns an empty string
            // for an unknown code.
            if (codingTable[fwCode.ToUpper()] != null)
                return (string)codingTable[fwCode.ToUpper()];

            return "";
        }

        public static string GetBytestreamVersionFromFwVersion(string ipcVersion)
        {
            // Same lookup-then-split steps as GetBytestreamVersion, so the two give equal results
            // for any input.
            if (codingTable[ipcVersion.ToUpper()] != null)
                return (string)codingTable[ipcVersion.ToUpper()];
            string[] SubVersions = ipcVersion.Split('.');
            if (SubVersions.Length >= 4)
                return SubVersions[1] + "." + SubVersions[2];

            return "";
        }


        // Metodo deprecato! Utilizzare Versions.GetBytestreamVersionFromFwVersion()
        static string GetFirmwareVersionFromProductCode(string fwCode)
        {
            // Same steps as GetFirmwareVersion.
            if (codingTable[fwCode.ToUpper()] != null)
                return (string)codingTable[fwCode.ToUpper()];

            return "";
        }

        public static string GetModelTypeFromFwVersion(string fwVersion)
        {
            // Returns an empty string on a miss. Lower-case input still matches, because every key
            // in the table is already upper case or has no letters.
            if (modelTypeTable[fwVersion.ToUpper()] != null)
                return (string)modelTypeTable[fwVersion.ToUpper()];

            return String.Empty;
        }

        public static string GetModelTypeFromFwVersion(string fwVersion, CultureInfo culture)
        {
            if (modelTypeTable[fwVersion.ToUpper()] != null)
            {
                // The model-type string serves as the resource key, so the label comes from the
                // culture-specific resources; a new ResourceManager is built on every call.
                ResourceManager rm = new ResourceManager("InspmanagerDLL.Labels.DS.SVSInspection.culture", typeof(Versions).Assembly);

                string key = (string)modelTypeTable[fwVersion.ToUpper()];

                return rm.GetString(key, culture);
            }

            return String.Empty;
        }

        public static string GetModelTypeFromBsVersion(string bsVersion)
        {
            if (modelTypeTable[bsVersion.ToUpper()] != null)
                return (string)modelTypeTable[bsVersion.ToUpper()];

            return String.Empty;
        }

        public static string GetModelTypeFromBsVersion(string bsVersion, CultureInfo culture)
        {
            if (modelTypeTable[bsVersion.ToUpper()] != null)
            {
                // Same resource lookup as the culture overload of GetModelTypeFromFwVersion.
                ResourceManager rm = new ResourceManager("InspmanagerDLL.Labels.DS.SVSInspection.culture", typeof(Versions).Assembly);

                string key = (string)modelTypeTable[bsVersion.ToUpper()];

                return rm.GetString(key, culture);
            }
            return String.Empty;
        }

        public static int GetLayoutTypeFromFwVersion(string fwVersion)
        {
            // Unknown versions give layout 1, and that default also covers "0.0.4C" and the
            // "0.0.1" versions, so "0.0.4B" yields 0 but "0.0.4C" yields 1.
            if (layoutTable[fwVersion.ToUpper()] != null)
                return (int)layoutTable[fwVersion.ToUpper()];

            return 1;
        }

        public static bool IsOldFirmware(string fwVersion)
        {
            // This is an exact, case-sensitive match without ToUpper, unlike the table lookups, so
            // "0.0.4c" returns false.
            switch (fwVersion)
            {
                case "0.0.3B":
                case "0.0.4B":
                case "0.0.4C":
                case "0.0.5":
                    return true;

                default:
                    return false;
            }
        }

        public static bool IsNewFirmware(string fwVersion)
        {
            string[] ver = fwVersion.Split('.');
            if (ver.Length < 4)
                return false;

            if (!ver[0].Equals("ST1") && !ver[0].Equals("ST2") && !ver[0].Equals("SV1") && !ver[0].Equals("SV2") && !ver[0].Equals("TALRONOR"))
                return false;

            return true;
        }

        public static int CalculateFirmwareUpdateRoutine(string newFw, string curFw)
        {
            // -1 stays as the result wherever no branch below assigns, for example a short new
            // version with a current second field of 1.
            int applyType = -1;
            string[] newVer = newFw.Split('.');
            string[] curVer = curFw.Split('.');

            // Special versions take precedence over every other test, rescue mode included.
            if (IsSpecialVersion(newFw) || IsSpecialVersion(curFw))
                applyType = 4;
            else if (IsRescueMode(curFw))
            {
                // From rescue, only a version sharing the first three fields is accepted. Since
                // "0.0.3B" counts as rescue, it accepts only a new version whose first three
                // fields are 0, 0 and 3B.
                if (VerifyFwCompatibility(curFw, newFw))
                    applyType = 0;
                else
                    applyType = -1;
            }
            else if (newVer.Length > 3 && curVer.Length > 3)
            {
                if (VerifyFwCompatibility(newFw, curFw))
                    applyType = 0;
                else if (Convert.ToInt32(curVer[1]) == 2)
                {
                    if (IsUpgradeFrom12ToBridge(curFw, newFw))
                        applyType = 2;
                    else
                        applyType = -1;
                }
                else if (Convert.ToInt32(newVer[1]) == 2)
                    applyType = 2;
                else
                    applyType = 3;
            }
            else if (newVer.Length <= 3 && curVer.Length > 3)
            {
                // For a long current and a short new version, a current second field of 3 or more
                // gives -1, exactly 2 gives 1, and a lower value keeps -1.
                if (Convert.ToInt32(curVer[1]) >= 3)
                    applyType = -1;
                else if (Convert.ToInt32(curVer[1]) == 2)
                    applyType = 1;
            }
            else if (newVer.Length > 3 && curVer.Length <= 3)
            {
                // In the reverse direction, a new second field of 3 or more gives -1, exactly 2
                // gives 3, and a lower value keeps -1.
                if (Convert.ToInt32(newVer[1]) >= 3)
                    applyType = -1;
                else if (Convert.ToInt32(newVer[1]) == 2)
                    applyType = 3;
            }
            else if (newVer.Length <= 3 && curVer.Length <= 3)
                applyType = 0;

            return applyType;
        }

        public static bool IsSpecialVersion(string fwVersion)
        {
            // Requires four or more dot fields and a first field of exactly "SV1" or "SV2".
            string[] ver = fwVersion.Split('.');
            if (ver.Length < 4)
                return false;

            if (!ver[0].Equals("SV1") && !ver[0].Equals("SV2"))
                return false;

            return true;
        }

        public static bool IsRescueMode(string fwVersion)
        {
            // Besides the "0.0.3B" literal, only a fifth field of "RESCUE", in any case, counts.
            // "ST2.2.1.3.rescue" is true, while "ST2.2.1.rescue" has four fields and is false.
            if (fwVersion.Equals("0.0.3B"))
                return true;

            string[] ver = fwVersion.Split('.');
            if (ver.Length < 5)
                return false;

            if (ver[4].ToUpper().Equals("RESCUE"))
                return true;

            return false;
        }

        public static bool IsBridgeFw(string fwVersion)
        {
            // Same shape as IsRescueMode: the fifth dot field, compared case-insensitively, must
            // be "BRIDGE", and any further fields are ignored.
            string[] ver = fwVersion.Split('.');
            if (ver.Length < 5)
                return false;

            if (ver[4].ToUpper().Equals("BRIDGE"))
                return true;

            return false;
        }

        public static bool VerifyFwCompatibility(string fw1, string fw2)
        {
            // Compares the first three dot fields as ordinal, case-sensitive strings, so "2" and
            // "02" differ. Either side with fewer than three fields gives false, and swapping the
            // arguments never changes the answer.
            string[] ver1 = fw1.Split('.');
            string[] ver2 = fw2.Split('.');
            bool isCompatible = false;
            if (ver1.Length >= 3 && ver2.Length >= 3)
                isCompatible = ( ver1[0].Equals(ver2[0]) && ver1[1].Equals(ver2[1]) && ver1[2].Equals(ver2[2]) );

            return isCompatible;
        }

        public static bool IsUpgradeFrom12ToBridge(string fw1, string fw2)
        {
            string[] ver1 = fw1.Split('.');
            // The && keeps Convert.ToInt32 from reading a missing field, but a non-numeric second
            // field still throws FormatException. Only fw1's second field and fw2's bridge suffix
            // matter.
            bool isRMT6745 = (ver1.Length >= 3 && Convert.ToInt32(ver1[1]) == 2);
            bool fw2IsBridge = IsBridgeFw(fw2);
            return (isRMT6745 & fw2IsBridge);
        }

        public static bool IsVersionPreRMT6628(string fw)
        {
            bool isPreRMT6628 = false;
            string[] ver = fw.Split(new char[] { '.', ' ', '_' });
            try
            {
                // True for "ST2" versions up to 2.1.3 compared field by field: 2.1.3 and 1.9.9
                // qualify, while 2.1.4 and 2.2.0 do not. Rescue versions are excluded here but not
                // in IsVersionPostRMT6628, so a rescue 2.1.3 is neither pre nor post.
                if (ver.Length > 3 && ver[0].Equals("ST2") && (Convert.ToInt32(ver[1]) < 2 || (Convert.ToInt32(ver[1]) == 2 && (Convert.ToInt32(ver[2]) < 1 || (Convert.ToInt32(ver[2]) == 1 && Convert.ToInt32(ver[3]) <= 3)))) && !Versions.IsRescueMode(fw))
                    isPreRMT6628 = true;
            }
            catch { }

            return isPreRMT6628;
        }

        public static bool IsVersionPostRMT6628(string fw)
        {
            bool isPostRMT6628 = false;
            string[] ver = fw.Split(new char[] { '.', ' ', '_' });
            try
            {
                if (ver.Length > 3 && ver[0].Equals("ST2") && (Convert.ToInt32(ver[1]) > 2 || (Convert.ToInt32(ver[1]) == 2 && (Convert.ToInt32(ver[2]) > 1 || (Convert.ToInt32(ver[2]) == 1 && Convert.ToInt32(ver[3]) > 3)))))
                    isPostRMT6628 = true;
            }
            catch { }

            return isPostRMT6628;
        }
    }
}
