/*
 * Backs a modal that promotes a buyer interest site. Init logs that the modal was viewed and
 * clears the stored flag for showing it. Either button closes the popup, and the learn-more button
 * then opens the site's URL in the browser. Each action logs its own event first.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using CustomerApp.Common.Interfaces;
using CustomerApp.Helpers;
using Xamarin.Forms;

namespace CustomerApp.ViewModels
{
    public class BuyerInterestModalViewModel : BaseViewModel
    {
        private readonly IPlatformHelpers _platformHelpers;

        public BuyerInterestModalViewModel(IPlatformHelpers platformHelpers)
        {
            _platformHelpers = platformHelpers ?? throw new ArgumentNullException(nameof(platformHelpers));
            GoToBuyerInterestSiteCommand = new Command(async () => await ExecuteBuyerInterestSiteCommandAsync());
            CloseModalCommand = new Command(async () => await ExecuteCloseModalCommand());
        }

        public ICommand GoToBuyerInterestSiteCommand { get; }
        public ICommand CloseModalCommand { get; }

        /// <summary>
        /// Image side length scales with the device: width 1080 gives 1080 / 7 ≈ 154.3; a width of
        /// zero or less falls back to 200.
        /// </summary>
        public double ImageWidthHeight
        {
            get
            {
                return _Preferences.DeviceWidth > 0
                    ? _Preferences.DeviceWidth / 7
                    : 200;
            }
        }

        public override void Init(object initData)
        {
            base.Init(initData);

            _Logger.Log("BuyerInterestModal_Viewed", null);
            // The flag is cleared as soon as the modal initialises, before the user taps either
            // button.
            _Preferences.ShowBuyerInterestModal = false;
        }

        private async Task ExecuteCloseModalCommand()
        {
            _Logger.Log("BuyerInterestModal_Dismissed", null);
            await _PopupService.ClosePopup();
        }

        private async Task ExecuteBuyerInterestSiteCommandAsync()
        {
            _Logger.Log("BuyerInterestModal_LearnMore_Tapped", null);
            // The popup is closed before the browser opens, so the modal is gone when the user
            // returns to the app.
            await _PopupService.ClosePopup();
            await _platformHelpers.OpenInBrowserAsync(ApiHelper.BuyerInterestUrl);
        }
    }
}
