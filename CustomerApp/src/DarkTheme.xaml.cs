/*
 * Partial class backed by XAML; its constructor loads the markup through InitializeComponent.
 */
using System.Diagnostics.CodeAnalysis;
using Xamarin.Forms.Xaml;

namespace CustomerApp
{
    [ExcludeFromCodeCoverage]
    public partial class DarkTheme
    {
        public DarkTheme()
        {
            InitializeComponent();
        }
    }
}
