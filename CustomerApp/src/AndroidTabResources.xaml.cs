/*
 * A resource dictionary whose entries come from its paired XAML markup, loaded on construction.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using UXDivers.Grial;
using CustomerApp;
using System.Diagnostics.CodeAnalysis;

namespace CustomerApp
{
    [ExcludeFromCodeCoverage]
    public partial class AndroidTabResources : ResourceDictionary
    {
        public AndroidTabResources()
        {
            // Adds the XAML-declared resources; without this call the dictionary stays empty.
            InitializeComponent();
        }
    }
}
