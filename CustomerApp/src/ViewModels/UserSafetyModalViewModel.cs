using System;
using System.Threading.Tasks;
using System.Windows.Input;
using CustomerApp.Common.Interfaces;
using Xamarin.Forms;

namespace CustomerApp.ViewModels
{
    /// <summary>
    /// User Safety Modal model
    /// </summary>
    public class UserSafetyModalViewModel : BaseViewModel
    {
        private readonly ISettingsService _settingsService;
        private readonly IPlatformHelpers _PlatformHelpers;

        /// <summary>
        /// Instantiates the model.
        /// </summary>
        /// <param name="settingsService">Settings Service</param>
        /// <exception cref="ArgumentNullException">Any dependencies are null</exception>
        public UserSafetyModalViewModel(
            ISettingsService settingsService,
            IPlatformHelpers platformHelpers)
        {
            _settingsService = settingsService ?? throw new ArgumentNullException(nameof(settingsService));
            _PlatformHelpers = platformHelpers ?? throw new ArgumentNullException(nameof(platformHelpers));
            // Each link command opens a fixed external page in the browser through
            // IPlatformHelpers. None of them touches preferences or closes the popup.
            GoToAppleSafetyAppsCommand = new Command(async () => await ExecuteGoToAppleSafetyAppsCommand());
            GoToAndroidSafetyAppsCommand = new Command(async () => await ExecuteGoToAndroidSafetyAppsCommand());
            GoToSafetyBlogCommand = new Command(async () => await ExecuteGoToSafetyBlogCommand());
            GoToCovidCommand = new Command(async () => await ExecuteGoToCovidCommand());
            CloseModalCommand = new Command(async () => await ExecuteCloseModalCommand());
        }

        /// <summary>
        /// The command to open the apple safety apps page
        /// </summary>
        public ICommand GoToAppleSafetyAppsCommand { get; }

        /// <summary>
        /// The command to open the android safety apps page
        /// </summary>
        public ICommand GoToAndroidSafetyAppsCommand { get; }

        /// <summary>
        /// The command to open the safety blog page
        /// </summary>
        public ICommand GoToSafetyBlogCommand { get; }

        /// <summary>
        /// The command to open the covid safety info page
        /// </summary>
        public ICommand GoToCovidCommand { get; }

        /// <summary>
        /// The command to close the modal
        /// </summary>
        public ICommand CloseModalCommand { get; }

        /// <summary>
        /// A local flag bound to the view. It has no effect until the modal is closed through
        /// CloseModalCommand.
        /// </summary>
        private bool _StopShowing;
        public bool StopShowing
        {
            get => _StopShowing;
            set
            {
                if (_StopShowing == value)
                    return;

                _StopShowing = value;
                RaisePropertyChanged(nameof(StopShowing));
            }
        }

        private async Task ExecuteGoToAppleSafetyAppsCommand()
        {
            //Go to safety apple link in browser
            await _PlatformHelpers.OpenInBrowserAsync("https://search.itunes.apple.com/WebObjects/MZSearch.woa/wa/search?media=software&term=Personal+Safety+Apps");
        }

        private async Task ExecuteGoToAndroidSafetyAppsCommand()
        {
            //Go to safety android link in browser
            await _PlatformHelpers.OpenInBrowserAsync("https://play.google.com/store/search?q=Personal%20Safety%20App&c=apps&hl=en");
        }

        private async Task ExecuteGoToSafetyBlogCommand()
        {
            //Go to safety blog link in browser
            await _PlatformHelpers.OpenInBrowserAsync("https://blog.lanvilio.example/safety-tips-self-touring-homes/");
        }

        private async Task ExecuteGoToCovidCommand()
        {
            //Go to covid link in browser
            await _PlatformHelpers.OpenInBrowserAsync("https://www.coronavirus.gov");
        }

        private async Task ExecuteCloseModalCommand()
        {
            // Applied only on close, and only to turn the notice off. If StopShowing is false, the
            // stored preference is left as it was, so this modal never turns the notice back on.
            if (StopShowing)
                _Preferences.ShowUserSafetyModal = false;

            // The preference is written before the popup closes.
            await _PopupService.ClosePopup();
        }
    }
}
