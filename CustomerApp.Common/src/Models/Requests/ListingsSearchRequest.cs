/*
 * Bundles search filters, sort criteria and paging. Top and Skip are nullable, so an absent limit
 * or offset can be told apart from zero.
 */
namespace CustomerApp.Common.Models.Requests
{
    public class ListingsSearchRequest
    {
        public ListingsFilters Filters { get; set; }
        public int? Top { get; set; }
        public int? Skip { get; set; }

        public ListingsSearchSortByCriteria SortByCriteria { get; set; }

    }
}
