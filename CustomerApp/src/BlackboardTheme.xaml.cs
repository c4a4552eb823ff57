/*
 * Backs a resource dictionary declared in XAML; constructing it loads that markup's resources.
 */
using System.Diagnostics.CodeAnalysis;
using Xamarin.Forms;

namespace CustomerApp
{
    [ExcludeFromCodeCoverage]
    public partial class BlackboardTheme : ResourceDictionary
    {
        public BlackboardTheme()
        {
            // Without this call, the dictionary stays empty.
            InitializeComponent();
        }
    }
}
