/*
 * Chooses the tags template only for a SavedHomeTagChip whose Label is not "false"; null items,
 * other types and "false" labels get the no-tags template.
 */
using CustomerApp.Common.Models;
using Xamarin.Forms;

namespace CustomerApp.Common.Helpers
{
    public class SavedHomeTagSelector : DataTemplateSelector
    {
        public DataTemplate HasTagsTemplate { get; set; }
        public DataTemplate DoesNotHaveTagsTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if (item == null)
            {
                return DoesNotHaveTagsTemplate;
            }

            // The comparison is case-sensitive, so "False" and a null Label both select
            // HasTagsTemplate.
            if (item is SavedHomeTagChip savedHomeTagChip && savedHomeTagChip.Label != "false")
            {
                return HasTagsTemplate;
            }

            return DoesNotHaveTagsTemplate;
        }
    }
}
