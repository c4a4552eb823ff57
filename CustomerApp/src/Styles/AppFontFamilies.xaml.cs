/*
 * Resource dictionary filled from its paired XAML markup, which is compiled at build time.
 */
using System.Diagnostics.CodeAnalysis;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CustomerApp.Styles
{
    [ExcludeFromCodeCoverage]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppFontFamilies : ResourceDictionary
    {
        public AppFontFamilies()
        {
            // Loads the markup's resources into this dictionary.
            InitializeComponent();
        }
    }
}
