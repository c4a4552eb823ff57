/*
 * Chooses the user template for MyLanvilioUserItem rows and the settings template for everything
 * else, including null.
 */
using CustomerApp.Common.Models;
using Xamarin.Forms;

namespace CustomerApp.Common.Helpers
{
    public class MyLanviLioDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate MyLanviLioUserItem { get; set; }
        public DataTemplate MyLanviLioSettingsItem { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // The model type and the template property differ only in letter casing.
            if (item is MyLanvilioUserItem)
            {
                return MyLanviLioUserItem;
            }

            return MyLanviLioSettingsItem;
        }
    }
}
