/*
 * Holds the city, state and ZIP code of a saved search location.
 */
namespace CustomerApp.Common.Models
{
    public class SaveSearchCityStateZip
    {
        public string City { get; set; }
        public string State { get; set; }
        public string ZipCode { get; set; }
    }
}
