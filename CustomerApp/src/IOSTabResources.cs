/*
 * A Xamarin.Forms resource dictionary that fills its entries by calling InitializeComponent when
 * constructed.
 */
using System.Diagnostics.CodeAnalysis;
using Xamarin.Forms;

namespace CustomerApp
{
    [ExcludeFromCodeCoverage]
    public partial class IOSTabResources : ResourceDictionary
    {
        public IOSTabResources()
        {
            InitializeComponent();
        }
    }
}
