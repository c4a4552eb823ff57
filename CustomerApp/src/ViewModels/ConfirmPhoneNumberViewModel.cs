/*
 * Drives the phone confirmation screen. On Init it decides from the navigation data whether the
 * user is signing up, fills the explanatory text and immediately requests a code through the
 * authentication service. The service returns a string, and a null or empty one means success
 * while any other value is the error message to show. After a confirmed code the user profile is
 * reloaded into preferences. The flow then moves on to email confirmation during signup, or
 * otherwise marks the app as started and asks for the landing page. Skipping asks for confirmation
 * and then configures the landing page directly.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using CustomerApp.Common.Interfaces;
using CustomerApp.Common.Models;
using CustomerApp.Common.Models.Enums;
using CustomerApp.Resx;
using Refit;
using Xamarin.Forms;
using MessengerMessageType = CustomerApp.Common.Constants.MessagingConstants;

namespace CustomerApp.ViewModels
{
    public class ConfirmPhoneNumberViewModel : BaseViewModel
    {
        /// <summary>
        /// Required dependency; the constructor rejects null, so every command can call it without
        /// checks.
        /// </summary>
        readonly IAuthenticationService _AuthService;

        string verifyPhoneBlurbStart;
        public string VerifyPhoneBlurbStart
        {
            get { return verifyPhoneBlurbStart; }
            set
            {
                // Ordinal equality returns early so bindings are notified only on a real change;
                // the same guard is used by every string property below.
                if (string.Equals(verifyPhoneBlurbStart, value, StringComparison.Ordinal))
                    return;
                verifyPhoneBlurbStart = value;
                RaisePropertyChanged(nameof(VerifyPhoneBlurbStart));
            }
        }

        string verifyPhoneBlurbEnd;
        public string VerifyPhoneBlurbEnd
        {
            get { return verifyPhoneBlurbEnd; }
            set
            {
                if (string.Equals(verifyPhoneBlurbEnd, value, StringComparison.Ordinal))
                    return;
                verifyPhoneBlurbEnd = value;
                RaisePropertyChanged(nameof(VerifyPhoneBlurbEnd));
            }
        }

        string verificationCode;
        public string VerificationCode
        {
            get { return verificationCode; }
            set
            {
                if (string.Equals(verificationCode, value, StringComparison.Ordinal))
                    return;
                verificationCode = value;
                RaisePropertyChanged(nameof(VerificationCode));
            }
        }

        string phoneNumber;
        public string PhoneNumber
        {
            get { return phoneNumber; }
            set
            {
                if (string.Equals(phoneNumber, value, StringComparison.Ordinal))
                    return;
                phoneNumber = value;
                RaisePropertyChanged(nameof(PhoneNumber));
            }
        }

        bool isSignup;
        public bool IsSignup
        {
            get => isSignup;
            set
            {
                if (isSignup == value)
                    return;

                isSignup = value;
                RaisePropertyChanged(nameof(IsSignup));
            }
        }

        /// <summary>
        /// Direct cast, so this throws if the running Application is not an App; it is used only by
        /// the skip flow.
        /// </summary>
        App CurrentApp => (App)Application.Current;

        public ICommand SendCodeCommand { get; }
        public ICommand SubmitCodeCommand { get; }
        public ICommand ResendCodeCommand { get; }
        public ICommand SkipCommand { get; }

        public ConfirmPhoneNumberViewModel(IAuthenticationService authenticationService)
        {
            _AuthService = authenticationService ?? throw new ArgumentNullException(nameof(authenticationService));
            // Send and submit catch every exception themselves and report it through a popup;
            // resend and skip have no handler of their own.
            SendCodeCommand = new Command(async () => await ExecuteSendCodeCommand());
            SubmitCodeCommand = new Command(async () => await ExecuteSubmitCodeCommand());
            ResendCodeCommand = new Command(async () => await ExecuteResendCodeCommand());
            SkipCommand = new Command(async () => await ExecuteSkipCommand());
        }

        public override void Init(object initData)
        {
            base.Init(initData);

            // Only the exact, case-sensitive string "signup" selects the signup flow; null, other
            // strings or other types leave IsSignup false. For example, "signup" gives true and
            // "Signup" gives false.
            IsSignup = initData is string stringData && stringData.Equals("signup");
            // The text and PhoneNumber are set before the code is sent, because the messages built
            // while sending interpolate PhoneNumber.
            SetupVerifyPhoneNumberBlurb();
            SendCodeCommand.Execute(null);
        }

        void SetupVerifyPhoneNumberBlurb()
        {
            // Null when no user info is stored; the messages that interpolate PhoneNumber then
            // show nothing where the number would be.
            PhoneNumber = _Preferences.UserInfo?.PhoneNumber;
            VerifyPhoneBlurbStart = "A code has been sent to the phone number ";
            VerifyPhoneBlurbEnd = ". If this is not your phone number: please select Skip Verification, then select Update Profile under the More option to update your phone number.";
            // Clears any code typed on an earlier visit.
            VerificationCode = "";
        }

        async Task ExecuteSendCodeCommand()
        {
            try
            {
                // Raised before the await and lowered in finally, so it is reset on every exit
                // path, including exceptions.
                SetBusyFlag(true);

                var sendConfirmationResponse = await _AuthService.SendPhoneNumberConfirmationCodeAsync();
                // A non-empty string is an error message from the service; null or empty means the
                // code was sent.
                if (!string.IsNullOrEmpty(sendConfirmationResponse))
                    await _PopupService.DisplayAlertPopup(AppResources.TitleUhOh, AppResources.ButtonOk, sendConfirmationResponse, () => Task.FromResult(false));
            }
            catch (ApiException ex)
            {
                _Logger.Error($"API error sending message to phone number {PhoneNumber}", ex);
                // The content is compared with its surrounding quote characters, so it matches
                // only when the body is exactly that JSON string. In that case the popup callback
                // navigates back, because there is nothing left to confirm.
                if (ex.HasContent && ex.Content.Equals("\"Phone number is already confirmed\""))
                    await _PopupService.DisplayAlertPopup(AppResources.TitleUhOh, AppResources.ButtonOk, $"{PhoneNumber} is already confirmed!", async () => { await _NavigationService.GoBack(false); return true; });
                else
                    await _PopupService.DisplayAlertPopup(AppResources.TitleUhOh, AppResources.ButtonOk, "Something went wrong attempting to send you a code. Please double check your phone number is correct, and try again.", () => Task.FromResult(false));
            }
            catch (Exception ex)
            {
                _Logger.Error($"General error sending message to phone number {PhoneNumber}", ex);
                await _PopupService.DisplayAlertPopup(AppResources.TitleUhOh, AppResources.ButtonOk, "Something went wrong attempting to send you a code. Please double check your phone number is correct, and try again.", () => Task.FromResult(false));
            }
            finally
            {
                SetBusyFlag(false);
            }
        }

        async Task ExecuteResendCodeCommand()
        {
            await Task.Delay(0);
            // Execute does not await the send, so the toast below is posted right away, before the
            // send has finished or reported an error.
            SendCodeCommand.Execute(null);
            MessagingService.SendMessage(MessengerMessageType.ShowToastMessage, new ShowToastParams()
            {
                Message = $"A new code was sent to {PhoneNumber}.",
                ToastBackgroundColor = Common.Models.Enums.ToastBackgroundColor.NeutralColor
            });
        }

        async Task ExecuteSubmitCodeCommand()
        {
            try
            {
                SetBusyFlag(true);

                // Same convention as sending: a non-empty string is shown as the error, and the
                // method stops there.
                var confirmationResponse = await _AuthService.ConfirmPhoneNumberAsync(VerificationCode);
                if (!string.IsNullOrEmpty(confirmationResponse))
                {
                    await _PopupService.DisplayAlertPopup(AppResources.TitleUhOh, AppResources.ButtonOk, confirmationResponse, () => Task.FromResult(false));
                    return;
                }
                // The profile is re-read after confirmation so the stored UserInfo is refreshed. A
                // null result aborts before preferences are touched.
                UserInfo userInfo = await _AuthService.GetUserInfoAsync();
                if (userInfo == null)
                {
                    _Logger.Error("ExecuteSubmitCodeCommand - Error requesting the user profile");
                    await _PopupService.DisplayAlertPopup(AppResources.TitleUhOh, AppResources.ButtonOk, "Something went wrong while getting your information. Please try again later.");
                    return;
                }
                _Preferences.UserInfo = userInfo;

                // Navigation runs inside the popup callback, so it happens only after the user
                // dismisses the success message.
                await _PopupService.DisplayAlertPopup(AppResources.TitleSuccess, AppResources.ButtonOk, "Phone number confirmed!", async () =>
                {
                    if (IsSignup)
                    {
                        // Signup continues to email confirmation, replacing this page and passing
                        // the flag on.
                        await _NavigationService.ReplacePage<ConfirmEmailViewModel>(IsSignup);
                    }
                    else
                    {
                        // Outside signup, the app is marked as started and the landing page is
                        // requested by a message posted on the main thread.
                        _Preferences.HasStarted = true;
                        _MainThread.BeginInvokeOnMainThread(() =>
                        {
                            MessagingService.SendMessage(MessengerMessageType.ConfigureLandingPage);
                        });
                    }

                    return true;
                });
            }
            catch (Exception ex)
            {
                // Any exception from confirming the code or fetching the profile lands here and is
                // shown with the generic verification error.
                _Logger.Error($"Error verifying phone number code for phone number {PhoneNumber}", ex);
                await _PopupService.DisplayAlertPopup(AppResources.TitleUhOh, AppResources.ButtonOk, AppResources.MessageVerifyPhoneCodeError, () => Task.FromResult(false));
            }
            finally
            {
                SetBusyFlag(false);
            }
        }

        async Task ExecuteSkipCommand()
        {
            // The callback receives the user's choice. Declining returns false and leaves the
            // screen as it is; accepting configures the landing page through the App instance.
            await _PopupService.DisplayConfirmationPopup("Are you sure?", "In order to use all functionality in the app, we will need to verify your phone number.  Are you sure you want to skip this step?", AppResources.ButtonYes, AppResources.ButtonNo, async (value) =>
            {
                if (!value)
                    return false;
                CurrentApp.ConfigureLandingPage();
                return true;
            });
        }
    }
}
