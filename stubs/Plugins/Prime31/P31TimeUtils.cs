// Stand-in for Prime31's P31TimeUtils: the date format the callers write times in (DateTime.Parse reads it back).
namespace P31.NetKit
{
    public static class P31TimeUtils
    {
        public const string ServerFormat = "yyyy-MM-dd HH:mm:ss";
    }
}
