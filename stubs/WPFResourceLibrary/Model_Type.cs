// Stands in for WPFResourceLibrary.Shared.Model_Type, the model kinds of the maker's WPF resource
// library: an inspection made for no model yet (NONE) and one read from a job file that names no
// model (ANY). The inspection writes its model as one byte, so both are byte values, apart from the
// device model codes (InspManagerDLL.ParamsTable.GetModelType: 0-5, 10, 11, 20, 255).
namespace WPFResourceLibrary.Shared
{
    public enum Model_Type
    {
        NONE = 254,
        ANY = 253
    }
}
