/*
 * Code-behind for a content page whose layout comes from compiled XAML loaded when the page is
 * constructed.
 */
using CustomerApp.Common.Constants;
using UXDivers.Grial;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace CustomerApp.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FeedbackPage : ContentPage
    {
        public FeedbackPage()
        {
            // Builds the controls from the XAML; elements named in markup stay null until this
            // call runs.
            InitializeComponent();
        }
    }
}
