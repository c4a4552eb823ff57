/*
 * Backs a contact screen that shows the app version and build plus contact details. Its commands
 * open the phone dialer, an email composer and several social media pages through the injected
 * platform helpers. Init fills the displayed values, while the commands carry their own target
 * literals, kept apart from the displayed text.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using CustomerApp.Common.Interfaces;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace CustomerApp.ViewModels
{
    public class ConnectWithUsViewModel : BaseViewModel
    {
        /// <summary>
        /// Every command delegates to this helper to hand off to the dialer, the mail app or the
        /// browser.
        /// </summary>
        readonly IPlatformHelpers _platformHelpers;

        #region Properties

        string version;
        public string Version
        {
            get => version;
            set
            {
                // Ordinal equality returns early so bindings are notified only on a real change;
                // the same guard is used by the other string properties.
                if (string.Equals(version, value, StringComparison.Ordinal))
                    return;
                version = value;
                RaisePropertyChanged(nameof(Version));
            }
        }

        string phoneNumberFormatted;
        public string PhoneNumberFormatted
        {
            get => phoneNumberFormatted;
            set
            {
                if (string.Equals(phoneNumberFormatted, value, StringComparison.Ordinal))
                    return;
                phoneNumberFormatted = value;
                RaisePropertyChanged(nameof(PhoneNumberFormatted));
            }
        }

        string emailAddress;
        public string EmailAddress
        {
            get => emailAddress;
            set
            {
                if (string.Equals(emailAddress, value, StringComparison.Ordinal))
                    return;
                emailAddress = value;
                RaisePropertyChanged(nameof(EmailAddress));
            }
        }

        /// <summary>
        /// Unlike the social media commands, this command and the email command have setters that
        /// raise change notifications, so a different command can be swapped in after binding.
        /// </summary>
        ICommand callPhoneNumberCommand;
        public ICommand CallPhoneNumberCommand
        {
            get => callPhoneNumberCommand;
            set
            {
                // object.Equals returns early when the same command is assigned again, so no
                // notification is raised.
                if (Equals(callPhoneNumberCommand, value))
                    return;
                callPhoneNumberCommand = value;
                RaisePropertyChanged(nameof(CallPhoneNumberCommand));
            }
        }

        ICommand sendEmailCommand;
        public ICommand SendEmailCommand
        {
            get => sendEmailCommand;
            set
            {
                if (Equals(sendEmailCommand, value))
                    return;
                sendEmailCommand = value;
                RaisePropertyChanged(nameof(SendEmailCommand));
            }
        }

        public ICommand GoToFacebookCommand { get; }
        public ICommand GoToInstagramCommand { get; }
        public ICommand GoToLinkedinCommand { get; }
        public ICommand GoToTwitterCommand { get; }
        #endregion

        public ConnectWithUsViewModel(IPlatformHelpers platformHelpers)
        {
            _platformHelpers = platformHelpers;

            // Assigned through the setters, so change notifications already fire during
            // construction.
            CallPhoneNumberCommand = new Command(async () => await ExecuteCallPhoneNumberCommand());
            SendEmailCommand = new Command(async () => await ExecuteSendEmailCommand());
            GoToFacebookCommand = new Command(async () => await ExecuteGoToFacebookCommand());
            GoToInstagramCommand = new Command(async () => await ExecuteGoToInstagramCommand());
            GoToLinkedinCommand = new Command(async () => await ExecuteGoToLinkedinCommand());
            GoToTwitterCommand = new Command(async () => await ExecuteGoToTwitterCommand());
        }

        async Task ExecuteCallPhoneNumberCommand()
        {
            // This dial target is a literal separate from PhoneNumberFormatted, so changing the
            // contact number means updating both.
            await _platformHelpers.OpenInPhone("+15555550100");
        }

        async Task ExecuteSendEmailCommand()
        {
            // This address is repeated in ConfigureLinks for display, so both places must change
            // together.
            await _platformHelpers.OpenInEmail("info@contact.example");
        }

        async Task ExecuteGoToFacebookCommand()
        {
            // Each social media command opens a fixed page in the browser; only the target differs
            // between them.
            await _platformHelpers.OpenInBrowserAsync("https://www.facebook.com/lanvilio");
        }

        async Task ExecuteGoToInstagramCommand()
        {
            await _platformHelpers.OpenInBrowserAsync("https://instagram.com/lanvilio");
        }

        async Task ExecuteGoToLinkedinCommand()
        {
            await _platformHelpers.OpenInBrowserAsync("https://www.linkedin.com/company/lanvilio");
        }

        async Task ExecuteGoToTwitterCommand()
        {
            await _platformHelpers.OpenInBrowserAsync("https://www.twitter.com/lanvilio");
        }

        public override void Init(object initData)
        {
            base.Init(initData);

            // Both methods only assign display properties, so their order does not matter.
            LoadStats();
            ConfigureLinks();
        }

        void LoadStats()
        {
            // Combines the current version with the build number in parentheses, both taken from
            // Xamarin.Essentials version tracking.
            Version = $"{VersionTracking.CurrentVersion} ({VersionTracking.CurrentBuild})";
        }

        void ConfigureLinks()
        {
            // Display text only; the call and email commands use their own literals.
            PhoneNumberFormatted = "555-555-0100";
            EmailAddress = "info@contact.example";
        }
    }
}
