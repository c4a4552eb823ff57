/*
 * A XAML resource dictionary whose constructor loads its markup-declared resources.
 */
using System.Diagnostics.CodeAnalysis;
using UXDivers.Grial;
using Xamarin.Forms;

namespace CustomerApp
{
    [ExcludeFromCodeCoverage]
    public partial class BlackSunTheme : ResourceDictionary
    {
        public BlackSunTheme()
        {
            // Skipping this leaves the dictionary empty.
            InitializeComponent();
        }
    }
}
