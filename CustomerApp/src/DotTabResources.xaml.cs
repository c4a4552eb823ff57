/*
 * Provides a Xamarin.Forms resource dictionary whose entries are defined in the paired XAML
 * markup.
 */
using System.Diagnostics.CodeAnalysis;
using UXDivers.Grial;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CustomerApp
{
    [ExcludeFromCodeCoverage]
    public partial class DotTabResources : ResourceDictionary
    {
        public DotTabResources()
		{
			// Fills the dictionary from that markup; without this call it stays empty.
			InitializeComponent();
		}
		
    }
}
