// Stand-in for VoxelBusters.Utility.StringExtensions (part of VoxelBusters' Native Plugins).
namespace VoxelBusters.Utility
{
    public static class StringExtensions
    {
        /// <summary>The string, or "NULL" for null, for log lines.</summary>
        public static string GetPrintableString(this string _string)
        {
            return _string ?? "NULL";
        }
    }
}
