/*
 * Translates fixed display strings into internal names or numeric codes through one Hashtable that
 * the static constructor fills once. Values are either strings or ints: GetItemId converts either
 * kind to text, while GetItemIndex suits only the int ones. An unknown key gives "" or -1 rather
 * than an exception.
 */
using System;
using System.Collections;

namespace CustomSteps
{
    internal static class LookUpTable
    {
        private static Hashtable table;

        static LookUpTable()
        {
            table = new Hashtable();
            table.Add("BRIGHTNESS", "BRIGHTNESS");
            table.Add("CONTRAST", "CONTRAST");
            table.Add("CONTOUR MATCH", "CONTOURMATCH");
            table.Add("EDGE COUNT", "EDGECOUNT");
            table.Add("POSITION", "POSITION");
            table.Add("POSITIONLOCATOR", "POSITIONLOCATOR");
            table.Add("WIDTH", "WIDTH");
            table.Add("OCV", "OCV");
            table.Add("PATTERN MATCH", "SVEPATTERNMATCH");
            table.Add("PATTERN MATCHLOCATOR", "SVEPATTERNMATCHLOCATOR");
            table.Add("GMC PATTERN MATCH", "PATTERNMATCH");
            table.Add("GMC PATTERN MATCHLOCATOR", "PATTERNMATCHLOCATOR");

            table.Add("LUCE UNIFORME", 1);
            table.Add("LUCE LATERALE", 3);
            table.Add("LUCE DA SOPRA-SOTTO", 4);
            table.Add("LUCE POCO UNIFORME", 9);

            // NUMISTO_ keys use the four light codes 1, 3, 4 and 9 as suffixes and number them 0
            // to 3; PEAKMINDIST_ does the same for 20, 50 and 80.
            table.Add("NUMISTO_1", 0);
            table.Add("NUMISTO_3", 1);
            table.Add("NUMISTO_4", 2);
            table.Add("NUMISTO_9", 3);

            table.Add("BASSO", 20);
            table.Add("INTERMEDIO", 50);
            table.Add("ELEVATO", 80);

            table.Add("PEAKMINDIST_20", 0);
            table.Add("PEAKMINDIST_50", 1);
            table.Add("PEAKMINDIST_80", 2);

            table.Add("ASSENTE", 0);
            table.Add("LEGGERA", 1);
            table.Add("MARCATA", 2);
            table.Add("EVIDENTE", 3);

            table.Add("CICLIDILATION_0", 0);
            table.Add("CICLIDILATION_1", 1);
            table.Add("CICLIDILATION_2", 2);
            table.Add("CICLIDILATION_3", 3);
        }

        public static string GetItemId(string itemstring)
        {
            // String keys match exactly, so "pattern match" in lower case is not found and the
            // indexer returns null; a null key throws ArgumentNullException.
            object obj = table[itemstring];
            if (obj != null)
                return Convert.ToString(obj);

            return "";
        }

        public static int GetItemIndex(string itemstring)
        {
            // For example, "LUCE LATERALE" gives 3, but a string value such as "BRIGHTNESS" makes
            // Convert.ToInt32 throw FormatException.
            object obj = table[itemstring];
            if (obj != null)
                return Convert.ToInt32(obj);

            return -1;
        }

    }
}
