/*
 * Pairs an item of any type with a distance. Being a struct, it is copied by value.
 */
namespace CustomerApp.Common.Models.Listings
{
    public struct ProximityItem<T>
    {
        public double Distance { get; set; }

        public T Item { get; set; }
    }
}
