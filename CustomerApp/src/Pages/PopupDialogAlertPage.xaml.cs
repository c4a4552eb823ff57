/*
 * Partial class whose constructor only builds the layout declared in its XAML, which the attribute
 * compiles ahead of time.
 */
using System.Resources;
using CustomerApp.Common.Constants;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CustomerApp.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopupDialogAlertPage
    {
        public PopupDialogAlertPage()
        {
            // Creates the XAML-declared elements, so any code touching them must come after this
            // call.
            InitializeComponent();
        }
    }
}
