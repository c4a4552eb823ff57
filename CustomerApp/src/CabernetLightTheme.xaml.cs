/*
 * Defines a resource dictionary that is filled from its paired XAML when constructed.
 */
using System.Diagnostics.CodeAnalysis;
using UXDivers.Grial;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CustomerApp
{
    [ExcludeFromCodeCoverage]
    public partial class CabernetLightTheme : ResourceDictionary
    {
        public CabernetLightTheme()
        {
            // Loads the resources declared in the XAML markup; without this call the dictionary
            // holds none of them.
            InitializeComponent();
        }
    }
}
