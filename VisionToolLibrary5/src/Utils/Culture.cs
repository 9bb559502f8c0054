/*
 * Keeps one shared CultureInfo, starting as the current culture at first use, which any caller can
 * read or replace.
 */
using System.Globalization;

namespace VisionToolLibrary5.Utils
{
    public static class Culture
    {
        public static CultureInfo GetCulture()
        {
            return _culture;
        }

        public static void SetCulture(CultureInfo culture)
        {
            _culture = culture;
        }

        private static CultureInfo _culture = CultureInfo.CurrentCulture;
    }
}
