/*
 * Chooses the rating template only for a SavedHomeRating whose Label is not "0"; null items, other
 * types and "0" labels get the no-rating template.
 */
using CustomerApp.Common.Models;
using Xamarin.Forms;

namespace CustomerApp.Common.Helpers
{
    public class SavedHomeRatingSelector : DataTemplateSelector
    {
        public DataTemplate HasRatingTemplate { get; set; }
        public DataTemplate DoesNotHaveRatingTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if (item == null)
            {
                return DoesNotHaveRatingTemplate;
            }

            // A null Label is not equal to "0", so it selects HasRatingTemplate.
            if (item is SavedHomeRating savedHomeRating && savedHomeRating.Label != "0")
            {
                return HasRatingTemplate;
            }

            return DoesNotHaveRatingTemplate;
        }
    }
}
