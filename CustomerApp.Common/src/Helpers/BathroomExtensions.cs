/*
 * Maps the bathroom values 1.1 through 7.1 to 1.5 through 7.5 by exact double match, and returns
 * every other value unchanged.
 */
namespace CustomerApp.Common.Helpers
{
    public static class BathroomExtensions
    {
        public static double ToHumanReadableFormat(this double bathrooms)
        {
            switch (bathrooms)
            {
                case 1.1: return 1.5;
                case 2.1: return 2.5;
                case 3.1: return 3.5;
                case 4.1: return 4.5;
                case 5.1: return 5.5;
                case 6.1: return 6.5;
                case 7.1: return 7.5;
                default: return bathrooms;
            }
        }
    }
}
