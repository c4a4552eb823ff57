/*
 * Code-behind for a XAML resource dictionary whose resources are defined in markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Diagnostics.CodeAnalysis;

namespace CustomerApp
{
    [ExcludeFromCodeCoverage]
    public partial class SegmentedTabResources : ResourceDictionary
	{
		public SegmentedTabResources ()
		{
			// Loads the paired XAML's resources into this dictionary.
			InitializeComponent ();
		}
	}
}
