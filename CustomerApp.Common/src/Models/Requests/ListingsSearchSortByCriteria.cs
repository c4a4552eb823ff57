/*
 * Pairs the sort choice for a listings search with a Coordinate that goes along with it.
 */
using CustomerApp.Common.Models.Enums;
using CustomerApp.Common.Models.Requests;

namespace CustomerApp.Common.Models.Requests
{
    public class ListingsSearchSortByCriteria
    {
        public SortBy SortBy { get; set; }
        public Coordinate Coordinate { get; set; }
    }
}
