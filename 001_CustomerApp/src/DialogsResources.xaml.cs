using System.Diagnostics.CodeAnalysis;
using CustomerApp.Styles;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XamlStyles = CustomerApp.Styles.XamlStyles;

namespace CustomerApp
{
    [ExcludeFromCodeCoverage]
    public partial class DialogsResources : ResourceDictionary
    {
        public DialogsResources()
        {
            // Loads the XAML definitions; without it, dialog lookups find nothing.
            InitializeComponent();
        }
    }
}
