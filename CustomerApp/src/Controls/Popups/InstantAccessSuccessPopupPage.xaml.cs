/*
 * Popup page whose CloseCommand, built in the constructor, removes the topmost popup from the
 * Rg.Plugins.Popup stack with animation; the command setter raises a property change only for a
 * different value.
 */
using System.Windows.Input;

using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CustomerApp.Controls.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InstantAccessSuccessPopupPage : PopupPage
    {
        private ICommand fbc;

        public InstantAccessSuccessPopupPage()
        {
            InitializeComponent();

            CloseCommand = new Command(args =>
            {
                OnClose();
            });
        }

        void OnClose()
        {
            // The pop is not awaited, so OnClose returns before the animation completes.
            PopupNavigation.Instance.PopAsync(true);

        }

        public ICommand CloseCommand
        {
            get => fbc;
            set
            {
                if (Equals(fbc, value))
                {
                    return;
                }

                fbc = value;
                OnPropertyChanged();
            }
        }
    }
}
