/*
 * Backs a popup that links to the request-offer site. Init logs a view event and writes -1 to the
 * request-offer counter preference. The close command logs a dismissal and closes the popup. The
 * site command logs a tap, closes the popup, and then opens the request-offer URL in the browser
 * through the platform helpers.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using CustomerApp.Common.Interfaces;
using CustomerApp.Helpers;
using Xamarin.Forms;

namespace CustomerApp.ViewModels
{
    public class RequestOfferModalViewModel : BaseViewModel
    {
        readonly IPlatformHelpers _platformHelpers;

        public RequestOfferModalViewModel(IPlatformHelpers platformHelpers)
        {
            _platformHelpers = platformHelpers ?? throw new ArgumentNullException(nameof(platformHelpers));

            GoToRequestOfferSiteCommand = new Command(async () => await ExecuteGoToRequestOfferSiteCommandAsync());

            CloseModalCommand = new Command(async () => await ExecuteCloseModalCommand());
        }

        #region Properties
        /// <summary>
        /// Scales to a fifth of the stored device width, so 500 gives 100; when the width is not
        /// positive it falls back to 200.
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

        public ICommand GoToRequestOfferSiteCommand { get; }

        public ICommand  CloseModalCommand { get; }
        #endregion

        #region METHODS

        public override void Init(object initData)
        {
            base.Init(initData);

            _Logger.Log("RequestOfferModal_Viewed");
            // The counter is written on every Init, before either command can run.
            _Preferences.RequestOfferModalCounter = -1;
        }

        async Task ExecuteCloseModalCommand()
        {
            _Logger.Log("RequestOfferModal_Dismissed");

            await _PopupService.ClosePopup();
        }

        async Task ExecuteGoToRequestOfferSiteCommandAsync()
        {
            _Logger.Log("RequestOfferModal_Button_Tapped");

            // Closing comes first, so the popup is gone before the browser opens.
            await _PopupService.ClosePopup();
            await _platformHelpers.OpenInBrowserAsync(ApiHelper.RequestOfferUrl);
        }

        #endregion
    }
}
