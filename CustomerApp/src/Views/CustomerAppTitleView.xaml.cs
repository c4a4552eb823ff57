/*
 * Title view code-behind whose constructor only loads its XAML-defined layout.
 */
using Xamarin.Forms;

namespace CustomerApp.Views
{
    public partial class CustomerAppTitleView : ContentView
    {
        public CustomerAppTitleView()
        {
            InitializeComponent();
        }
    }
}
