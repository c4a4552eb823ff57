/*
 * Code-behind for a reusable content view whose layout comes from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CustomerApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RatingsAndTagsView : ContentView
    {
        public RatingsAndTagsView()
        {
            // Builds the child controls declared in XAML; without it the view is empty.
            InitializeComponent();
        }
    }
}
