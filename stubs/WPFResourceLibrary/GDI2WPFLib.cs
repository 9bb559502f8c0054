// Stands in for WPFResourceLibrary.Shared.GDI2WPFLib, the maker's helpers that turn GDI+ values into
// WPF values.
namespace WPFResourceLibrary.Shared
{
    public static class GDI2WPFLib
    {
        public static System.Windows.Point ConvertPointToWPFPoint(System.Drawing.Point point)
        {
            return new System.Windows.Point(point.X, point.Y);
        }
    }
}
