/*
 * Popup page whose close handler dismisses all open popups at once, not just this one.
 */
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CustomerApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationPopupView : PopupPage
    {
        public NotificationPopupView()
        {
            InitializeComponent();
        }

        void OnClose(object sender, EventArgs e)
        {
            // closeAllPopups empties the whole popup stack, and the handler returns without
            // awaiting the closing animation.
            PopupNavigation.Instance.PopAsync(closeAllPopups: true);
        }
    }
}
