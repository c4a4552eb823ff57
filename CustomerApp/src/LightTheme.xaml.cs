/*
 * A Xamarin.Forms resource dictionary whose entries are loaded from its XAML markup.
 */
using System.Diagnostics.CodeAnalysis;
using Xamarin.Forms;

namespace CustomerApp
{
    [ExcludeFromCodeCoverage]
    public partial class LightTheme : ResourceDictionary
    {
        public LightTheme()
        {
            // Fills the dictionary with the XAML-declared resources on construction.
            InitializeComponent();
        }
    }
}
