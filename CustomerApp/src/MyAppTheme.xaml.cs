/*
 * A resource dictionary whose entries come from its paired XAML markup when constructed.
 */
using System.Diagnostics.CodeAnalysis;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CustomerApp
{
    [ExcludeFromCodeCoverage]
    public partial class MyAppTheme : ResourceDictionary
    {
        public MyAppTheme()
        {
            // Loads the XAML resources; without this call the dictionary stays empty.
            InitializeComponent();
        }
    }
}
