using CustomerApp.Common.Extensions;

namespace CustomerApp.Common.Models.CustomerProfile
{
    /// <summary>
    /// A saved search as the profile service returns it. City and state arrive lower-cased.
    /// </summary>
    public class SavedSearchResponse
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string City { get; set; }
        public string State { get; set; }
        public string ZipCode { get; set; }

        public SearchFilters Filters { get; set; }

        /// <summary>
        /// For example, city "mesa" and state "az" give "Mesa, AZ".
        /// </summary>
        public string SavedSearchLocation => $"{City?.HumanizeString()}, {State?.ToUpperInvariant()}";

        /// <summary>
        /// One label per filter that is set; empty when there are no filters.
        /// </summary>
        public string[] FiltersForUi => Filters?.GetFiltersForSavedSearch() ?? new string[0];
    }
}
