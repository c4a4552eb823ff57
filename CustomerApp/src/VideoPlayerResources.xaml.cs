/*
 * Resource dictionary whose entries come from its paired XAML markup, loaded during construction.
 */
using System.CodeDom.Compiler;

using System.Diagnostics.CodeAnalysis;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using UXDivers.Grial;

namespace CustomerApp
{
	[ExcludeFromCodeCoverage]
	public partial class VideoPlayerResources : ResourceDictionary
	{
		public VideoPlayerResources ()
		{
			// Without this call the dictionary stays empty.
			InitializeComponent();
		}
	}
}
