/*
 * Holds the current listings filters and raises FiltersChanged when they are set. It turns a
 * boundary or a position into the filter area and persists or updates saved searches.
 */
using System;
using System.Threading.Tasks;
using CustomerApp.Common.Models;
using CustomerApp.Common.Models.CustomerProfile;
using Plugin.Geolocator.Abstractions;

namespace CustomerApp.Common.Interfaces
{
    public interface IFilterRepository
    {
        event EventHandler<ListingsFilters> FiltersChanged;

        ListingsFilters GetFilters();

        /// <summary>
        /// broadcastChanges controls whether FiltersChanged is raised, and callers can pass false
        /// to update filters silently. The method returns a bool.
        /// </summary>
        bool SetFilters(ListingsFilters filters, bool broadcastChanges = true, bool reset = false);

        void ResetFilters(bool broadcastChanges = true);

        ListingsFilters UpdateFilterBoundary(Common.Models.Boundary boundary);

        Common.Models.Boundary UpdateFilterBoundsByPosition(Position position);

        Position GetPosition();

        Task<bool> SaveSearchAsync(string savedSearchName, ListingsFilters currentFilters, SaveSearchCityStateZip cityStateZip);

        Task<bool> UpdateSavedSearchAsync(SavedSearchRequest savedSearchRequest);

        /// <summary>
        /// The return type is nullable, so callers must handle a null count.
        /// </summary>
        int? GetTotalFiltersChanged();
    }
}
