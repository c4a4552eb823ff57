/*
 * Null checks written as extension methods, so they work even when the receiver is null.
 */
namespace CustomerApp.Common.Extensions
{
    public static class ObjectExtensions
    {
        public static bool IsNull(this object value)
        {
            return value is null;
        }

        public static bool IsNotNull(this object value)
        {
            return !(value is null);
        }
    }
}
