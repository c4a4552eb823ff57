/*
 * Code-behind for a XAML resource dictionary; the constructor loads its XAML-declared contents.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CustomerApp
{
	public partial class MainControlTemplate : ResourceDictionary
	{
		public MainControlTemplate()
		{
			InitializeComponent();
		}
	}
}
