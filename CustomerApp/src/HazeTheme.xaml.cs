/*
 * Holds a resource dictionary whose entries come from the paired XAML markup, loaded when
 * constructed.
 */
using System.Diagnostics.CodeAnalysis;
using Xamarin.Forms;
using UXDivers.Grial;
using Xamarin.Forms.Xaml;

namespace CustomerApp
{
    [ExcludeFromCodeCoverage]
    public partial class HazeTheme : ResourceDictionary
    {
        public HazeTheme()
        {
            // Loads the XAML-defined resources; without this call the dictionary stays empty.
            InitializeComponent();
        }
    }
}
