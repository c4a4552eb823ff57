/*
 * Backs a popup that points the user to the portal site. Init logs a view event and records in
 * preferences that the popup has been shown. The close command logs a dismissal and closes the
 * popup. The site command logs a tap, closes the popup, and then opens the portal URL in the
 * browser through the platform helpers.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using CustomerApp.Common.Interfaces;
using CustomerApp.Helpers;
using Xamarin.Forms;

namespace CustomerApp.ViewModels
{
    public class PortalConnectionModalViewModel : BaseViewModel
    {
        readonly IPlatformHelpers _platformHelpers;

        public PortalConnectionModalViewModel(IPlatformHelpers platformHelpers)
        {
            _platformHelpers = platformHelpers ?? throw new ArgumentNullException(nameof(platformHelpers));

            GoToPortalSiteCommand = new Command(async () => await ExecuteGoToPortalSiteCommandAsync());

            CloseModalCommand = new Command(async () => await ExecuteCloseModalCommand());
        }

        #region Properties
        /// <summary>
        /// Uses one fifth of the stored device width, so a width of 375 gives 75; when the width is
        /// zero or negative it falls back to 200.
        /// </summary>
        public double ImageWidthHeight
        {
            get
            {
                if (_Preferences.DeviceWidth > 0)
                    return _Preferences.DeviceWidth / 5;

                return 200;
            }
        }
        #endregion

        #region COMMANDS

        public ICommand GoToPortalSiteCommand { get; }

        public ICommand CloseModalCommand { get; }
        #endregion

        #region METHODS

        public override void Init(object initData)
        {
            base.Init(initData);

            _Logger.Log("PortalConnectionModal_Viewed");

            // Set on every Init, so the flag is already true once the popup is initialised,
            // whether or not a button is ever tapped.
            _Preferences.HasShownPortalConnectModal = true;
        }

        async Task ExecuteCloseModalCommand()
        {
            _Logger.Log("PortalConnectionModal_Dismissed");

            await _PopupService.ClosePopup();
        }

        async Task ExecuteGoToPortalSiteCommandAsync()
        {
            _Logger.Log("PortalConnectionModal_Button_Tapped");

            // The popup is closed first, so it is gone before the external browser opens.
            await _PopupService.ClosePopup();
            await _platformHelpers.OpenInBrowserAsync(ApiHelper.PortalSiteUrl);
        }

        #endregion
    }
}
