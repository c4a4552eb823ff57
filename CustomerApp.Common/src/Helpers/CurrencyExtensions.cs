/*
 * Each trailing comma in the format divides by 1000, e.g. 2,600,000 gives "3M" and 450,000 gives
 * "450K".
 */
namespace CustomerApp.Common.Helpers
{
    public static class CurrencyExtensions
    {
        public static string GetFormattedPrice(this double price)
        {
            // Values below one million, including negatives, use the thousands form.
            return price >= 1000000.0 ? $"{price:#,##0,,M}" : $"{price:#,##0,K}";
        }

        public static string GetFormattedPrice(this decimal price)
        {
            return price >= 1000000 ? $"{price:#,##0,,M}" : $"{price:#,##0,K}";
        }
    }
}
