/*
 * Resource dictionary whose entries are defined in its paired XAML markup.
 */
using System.Diagnostics.CodeAnalysis;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using UXDivers.Grial;

namespace CustomerApp
{
	[ExcludeFromCodeCoverage]
	public partial class CustomTabResources: Xamarin.Forms.ResourceDictionary
	{
		public CustomTabResources()
		{
			// Loads the XAML-defined resources; without this call the dictionary stays empty.
			InitializeComponent();
		}
	}
}
