// Placeholder until 003's ParamsTable is in main: delete then.
namespace InspManagerDLL
{
    public static class ParamsTable
    {
        public static byte GetByte(string itemName)
        {
            return (byte)System.Array.IndexOf(new[] { "NONE", "EVEN", "ODD" }, itemName.ToUpper());
        }
    }
}
