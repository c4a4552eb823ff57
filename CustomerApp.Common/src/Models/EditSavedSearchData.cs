/*
 * Pairs a saved search response with an Action value and holds no logic.
 */
using System;
using CustomerApp.Common.Models.CustomerProfile;

namespace CustomerApp.Common.Models
{
    public class EditSavedSearchData
    {
        public Action Action { get; set; }

        public SavedSearchResponse SavedSearchResponse { get; set; }
    }
}
