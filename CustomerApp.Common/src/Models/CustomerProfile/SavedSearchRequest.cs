/*
 * Describes a saved search by an optional id, a name, a city, state and zip code, and a set of
 * search filters.
 */
namespace CustomerApp.Common.Models.CustomerProfile
{
    public class SavedSearchRequest
    {
        public int? Id { get; set; }

        public string Name { get; set; }

        public string City { get; set; }
        public string State { get; set; }
        public string ZipCode { get; set; }

        public SearchFilters Filters { get; set; }
    }
}
