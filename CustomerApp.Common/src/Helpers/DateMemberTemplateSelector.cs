/*
 * Picks a template for offer event rows, using the future template only for dated events after
 * today.
 */
using CustomerApp.Common.Models;
using Xamarin.Forms;

namespace CustomerApp.Common.Helpers
{
    public class DateMemberTemplateSelector : DataTemplateSelector
    {
        public string MemberName { get; set; }

        public DataTemplate PastDateDataTemplate { get; set; }

        public DataTemplate FutureDateDataTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if (item is OfferRequestDetailsEvent o)
            {
                // Comparison is by local calendar date, so an event dated today, or any item of
                // another type, uses the past template.
                if (o.Date.Date > System.DateTime.Now.Date)
                {
                    return FutureDateDataTemplate;
                }
            }

            return PastDateDataTemplate;
        }
    }
}
