/*
 * End-to-end tests that drive the app through the Phone harness inherited from PhoneTest, against
 * the CustomerApiServer backend, covering sign-up, sign-in, token refresh, password reset and
 * change, e-mail confirmation, profile edits, and the account tab's sign-out, clear-data and
 * delete actions. Each test starts on the tabs, acts by tapping and typing on items found by text
 * or automation id, and then checks both the screen and the IPreferences resolved from the
 * FreshIOC container. Mail is read from the server's Outbox log. Some steps call the token or
 * authentication services directly and block on them through Task.Run.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using CustomerApi;
using CustomerApp.Common.Helpers;
using CustomerApp.Common.Interfaces;
using CustomerApp.Common.Models;
using CustomerApp.Helpers;
using FreshMvvmExtended;
using Xunit;

namespace CustomerApp.Tests
{
    /// <summary>
    /// J32-J45: signing up and in, staying signed in, passwords, e-mail confirmation, the profile
    /// and the account tab.
    /// </summary>
    public class AccountTests : PhoneTest
    {
        /// <summary>
        /// Resolved anew on every read rather than cached, so each assertion sees the instance the
        /// container holds at that moment.
        /// </summary>
        static IPreferences Preferences => FreshIOC.Container.Resolve<IPreferences>();

        /// <summary>True when the backend gives a token for this e-mail and password.</summary>
        static bool CanSignIn(string email, string password) =>
            !Task.Run(() => FreshIOC.Container.Resolve<ITokenService>().RequestPasswordTokenAsync(email, password)).GetAwaiter().GetResult().IsError;

        /// <summary>The last link mailed to <paramref name="email"/> that matches <paramref name="pattern"/>.</summary>
        static string MailedLink(string email, string pattern) =>
            CustomerApiServer.Outbox.Where(line => line.StartsWith($"[mail] to {email}:"))
                .Select(line => Regex.Match(line, @"https?://\S*" + pattern + @"\S*").Value).Last(link => link.Length > 0);

        /// <summary>Opens a mailed link as the phone's browser does; gives the app link it is sent on to.</summary>
        static string OpenInTheBrowser(string link)
        {
            // Redirects are turned off so the response itself can be checked: the mailed link must
            // answer 302 Redirect, and its Location is returned for the test to open as an app
            // link.
            using (var browser = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }))
            {
                // Running the request on the thread pool and blocking with GetResult keeps the
                // wait from depending on any captured synchronization context.
                var response = Task.Run(() => browser.GetAsync(link)).GetAwaiter().GetResult();
                Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
                return response.Headers.Location.ToString();
            }
        }

        static void SaveHomeOnAnotherDevice(string email, string listingId)
        {
            using (var otherDevice = new HttpClient())
            {
                // Takes a separate token with the fixed password, so the save is made outside the
                // app's own session and reaches the app only through the backend.
                var token = Task.Run(() => FreshIOC.Container.Resolve<ITokenService>().RequestPasswordTokenAsync(email, "Password1!")).GetAwaiter().GetResult();
                otherDevice.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token.AccessToken);
                // The doubled braces give literal braces, so listing id op-1001 becomes the body
                // {"listingId":"op-1001"}.
                var saved = Task.Run(() => otherDevice.PostAsync(CustomerApiServer.BaseUrl + "/api/customer/v2/saved-homes",
                    new StringContent($"{{\"listingId\":\"{listingId}\"}}", Encoding.UTF8, "application/json"))).GetAwaiter().GetResult();
                Assert.True(saved.IsSuccessStatusCode);
            }
        }

        /// <summary>
        /// Waits out a toast: its timer closes every popup when it ends, so one left running would
        /// close the next test's popups.
        /// </summary>
        void WaitForTheToastToClose()
        {
            // Polls every 50 ms and fails after 200 tries, which is roughly 10 seconds of waiting.
            for (var tries = 0; Phone.Screen().Contains("NotificationPopup"); tries++)
            {
                Assert.True(tries < 200, "The toast did not close.");
                Thread.Sleep(50);
            }
        }

        void TapWhenShown(string target)
        {
            // Waits for the target to appear before tapping, for items that show up only after
            // navigation or loading.
            Phone.WaitFor(target);
            Phone.Tap(target);
        }

        /// <summary>Answers the open confirmation popup.</summary>
        void Confirm(string button)
        {
            // Only the popup page is awaited; the button is then tapped by its text.
            Phone.WaitFor("PopupDialogPage");
            Phone.Tap(button);
        }

        /// <summary>
        /// First throws InvalidOperationException when no item on screen has this automation id, so
        /// a missing label fails the test at this point.
        /// </summary>
        string TextOf(string automationId) => Phone.Screen().Items.First(item => item.AutomationId == automationId).Text;

        void LogInThroughThePopup(string email, string password)
        {
            Phone.WaitFor("LoginModalPage");
            Phone.Type("Email", email);
            Phone.Type("Password", password);
            Phone.Tap("Sign In");
        }

        /// <summary>Shows the account tab afresh (it reloads its items when the tab is chosen).</summary>
        void ShowAccountTab()
        {
            // Leaving for tab 0 first makes tab 3 be chosen again, which triggers the reload;
            // choosing tab 3 while it is already shown would not.
            Phone.Tab(0);
            Phone.Tab(3);
            Settle();
        }

        [Fact]
        public void J32_SignUpFromTheLoginPopup_SignsInAndShowsTheEmailConfirmation()
        {
            StartOnTabs();
            Phone.Tab(3);
            TapWhenShown("AccountOverviewPageLoginButton");
            TapWhenShown("Create one here");
            Phone.WaitFor("SignupModalPage");
            Phone.Type("First Name", "Ann");
            Phone.Type("Last Name", "Lee");
            Phone.Type("Phone", "602-555-0142");
            Phone.Type("Email", "ann.lee@mail.example.com");
            Phone.Type("Password", "Abcdef1!");
            Phone.Tap("Create Account");

            // Sign-up both signs the user in and mails a confirmation link, so the token, the
            // stored e-mail and the mailed confirm-email link are all checked.
            Phone.WaitFor("Email sent!");
            Phone.Tap("OK");
            Phone.WaitFor("ConfirmEmailPage");
            Phone.WaitFor("ann.lee@mail.example.com");
            Assert.Equal("ann.lee@mail.example.com", Preferences.UserInfo.Email);
            Assert.True(Preferences.AuthToken.IsAuthenticated);
            Assert.Contains("confirm-email", MailedLink("ann.lee@mail.example.com", "confirm-email"));
        }

        [Fact]
        public void J32_SignUpStopsAtTheFirstMissingField_AndShowsTheServersError()
        {
            StartOnTabs();
            Phone.Tab(3);
            TapWhenShown("AccountOverviewPageLoginButton");
            TapWhenShown("Create one here");
            Phone.WaitFor("SignupModalPage");
            Phone.Type("Last Name", "Lee");
            Phone.Type("Phone", "602-555-0142");
            Phone.Type("Email", "buyer@example.com");
            Phone.Type("Password", "Abcdef1!");
            Phone.Tap("Create Account");
            // Only the first missing field is reported, here First Name. After it is filled in,
            // the server refuses an address that already has an account, and no token is stored.
            Phone.WaitFor("Please enter a First Name");

            Phone.Type("First Name", "Ann");
            Phone.Tap("Create Account");
            Phone.WaitFor("Email 'buyer@example.com' is already taken.");
            Assert.Null(Preferences.AuthToken);
        }

        [Fact]
        public void J33_LogInFromTheAccountTab_ShowsTheConfirmedUsersItems_AndTheHomesSavedElsewhere()
        {
            StartOnTabs();
            // The home is saved through the API before the app signs in, so it can only appear in
            // the app by loading from the backend.
            SaveHomeOnAnotherDevice("buyer@example.com", "op-1001");
            Phone.Tab(3);
            TapWhenShown("AccountOverviewPageLoginButton");
            LogInThroughThePopup("buyer@example.com", "Password1!");

            Phone.WaitFor("Login successful");
            Phone.WaitFor("AccountOverviewPageRequestedPurchaseOffers");
            Assert.Equal("Alex Rivera", TextOf("AccountOverviewPageLoggedInUserLabel"));
            Assert.Equal("buyer@example.com", Preferences.UserInfo.Email);
            // The homes saved elsewhere load in the background after the login; the tab lists
            // what has loaded when it appears.
            Settle();
            Phone.Tab(1);
            Phone.WaitFor("6090 E Roosevelt St");
        }

        [Fact]
        public void J33_AWrongPasswordShowsTheError_AndNobodyIsSignedIn()
        {
            StartOnTabs();
            Phone.Tab(3);
            TapWhenShown("AccountOverviewPageLoginButton");
            Phone.WaitFor("LoginModalPage");
            // Tapping Sign In with both fields empty gives the required-field message before any
            // wrong-password attempt.
            Phone.Tap("Sign In");
            Phone.WaitFor("A username and password is required");

            LogInThroughThePopup("buyer@example.com", "Password2!");
            Phone.WaitFor("Incorrect email or password.");
            Settle();
            // The success toast must never appear after the error, and no token may be kept.
            Assert.False(Phone.Screen().Contains("Login successful"));
            Assert.Null(Preferences.AuthToken);
        }

        [Fact]
        public void J34_AnExpiredAccessTokenIsRefreshedBeforeTheNextCall()
        {
            StartOnTabs();
            // The one-second lifetime applies only to the tokens issued during this SignIn; the
            // finally block clears it so later tokens get the normal lifetime even if SignIn
            // throws.
            Environment.SetEnvironmentVariable("CUSTOMERAPI_TOKEN_LIFETIME_SECONDS", "1");
            try
            {
                SignIn();
            }
            finally
            {
                Environment.SetEnvironmentVariable("CUSTOMERAPI_TOKEN_LIFETIME_SECONDS", null);
            }

            var expired = Preferences.AuthToken.AccessToken;
            // Sleeping 1.5 s against a 1 s lifetime makes the stored access token expired before
            // the profile page loads.
            Thread.Sleep(1500);
            ShowAccountTab();
            Phone.Tap("AccountSettingsPageUpdateProfile");
            Phone.WaitFor("ProfileSettingsPage");
            Settle();
            // The loaded last name shows that the profile call succeeded, and a different access
            // token shows that it was refreshed rather than reused.
            Assert.Equal("Rivera", TextOf("UpdateProfilePageLastNameEntry"));
            Assert.NotEqual(expired, Preferences.AuthToken.AccessToken);
            Assert.True(Preferences.AuthToken.IsAuthenticated);
        }

        [Fact]
        public void J34_WithoutRememberMe_ARestartEndsTheSession()
        {
            StartOnTabs();
            // The false argument turns remember-me off. The login runs from the main thread, which
            // blocks on Wait until the pool task finishes.
            Phone.MainThread.Invoke(() => Task.Run(() => FreshIOC.Container.Resolve<IAuthenticationService>()
                .Login(new TokenRequest { UserName = "buyer@example.com", Password = "Password1!" }, false)).Wait());
            Settle();
            Assert.NotNull(Preferences.AuthToken);

            // Restarting the app without remember-me must drop both the token and the user info,
            // leaving a guest.
            StartApp();
            Phone.Tab(3);
            Phone.WaitFor("AccountOverviewPageLoginButton");
            Assert.Null(Preferences.AuthToken);
            Assert.Null(Preferences.UserInfo);
        }

        [Fact]
        public void J35_J36_ForgotPasswordMailsALink_ThatSetsTheNewPassword()
        {
            StartOnTabs();
            Phone.Tab(3);
            TapWhenShown("AccountOverviewPageLoginButton");
            TapWhenShown("ForgotPassword");
            Phone.WaitFor("ForgotPasswordModalPage");
            // An empty address is refused with the e-mail message before any reset request is
            // made.
            Phone.Tap("Reset Password");
            Phone.WaitFor("Please enter a valid email address.");
            Phone.Type("ForgotPasswordEmailAddress", "buyer@example.com");
            Phone.Tap("Reset Password");
            Phone.WaitFor("Please check your buyer@example.com email account");
            Phone.Tap("OK");

            // The reset link is opened directly as an app link, without the browser redirect that
            // J38 uses.
            Phone.Link(MailedLink("buyer@example.com", "reset-password"));
            Phone.WaitFor("ResetPasswordPage");
            Settle();
            Phone.Type("Password", "Newpass1!");
            Phone.Tap("UpdatePasswordButton");
            Phone.WaitFor("Your password has been changed!");
            Phone.Tap("OK");
            Phone.WaitFor("AccountOverviewPage");
            // The new password must work and the old one must be refused.
            Assert.True(CanSignIn("buyer@example.com", "Newpass1!"));
            Assert.False(CanSignIn("buyer@example.com", "Password1!"));
        }

        [Fact]
        public void J36_AUsedLinkOffersANewMail_AndALinkWithoutItsCodeIsMailedAgain()
        {
            StartOnTabs();
            // The reset is requested straight from the service, with ApiHelper.EmailResetPassword
            // as the link it mails.
            Phone.MainThread.Invoke(() => Task.Run(() => FreshIOC.Container.Resolve<IAuthenticationService>()
                .ForgotPasswordAsync(new ForgotPasswordRequest { Email = "buyer@example.com", LinkUrl = ApiHelper.EmailResetPassword })).Wait());
            var link = MailedLink("buyer@example.com", "reset-password");
            Phone.Link(link);
            Phone.WaitFor("ResetPasswordPage");
            Settle();
            // An empty password and then the too-weak "abc" are each refused; every error popup is
            // dismissed with OK before the next try.
            Phone.Tap("UpdatePasswordButton");
            Phone.WaitFor("Please enter a password");
            Phone.Tap("OK");
            Phone.Type("Password", "abc");
            Phone.Tap("UpdatePasswordButton");
            Phone.WaitFor("Invalid Password");
            Phone.Tap("OK");
            Phone.Type("Password", "Newpass1!");
            Phone.Tap("UpdatePasswordButton");
            Phone.WaitFor("Your password has been changed!");
            Phone.Tap("OK");

            // Opening the same link a second time reuses a code that has already been used;
            // answering Yes asks for a fresh mail.
            Phone.Link(link);
            Phone.WaitFor("ResetPasswordPage");
            Settle();
            Phone.Type("Password", "Other1pass!");
            Phone.Tap("UpdatePasswordButton");
            Phone.WaitFor("This link was already used");
            Phone.Tap("Yes");
            Phone.WaitFor("Please check your buyer@example.com email account");
            // The fresh mail carries a different link from the used one.
            Assert.NotEqual(link, MailedLink("buyer@example.com", "reset-password"));
            Phone.Tap("OK");

            // An app link whose code is empty makes the app mail the reset link again without
            // asking.
            Phone.Link(ApiHelper.EmailResetPassword + "?email=buyer%40example.com&code=");
            Phone.WaitFor("We have resent the password reset email");
            // Three reset mails in all: the first request, the one sent after answering Yes, and
            // the one sent for the empty code.
            Assert.Equal(3, CustomerApiServer.Outbox.Count(line => line.Contains("reset-password")));
            // Newpass1! still works, so the attempt with Other1pass! on the used link changed
            // nothing.
            Assert.True(CanSignIn("buyer@example.com", "Newpass1!"));
        }

        [Fact]
        public void J37_ChangePasswordRefusesTheSameOrAWrongCurrentPassword_ThenChangesIt()
        {
            StartOnTabs();
            SignIn();
            Phone.Tab(3);
            TapWhenShown("AccountSettingsPageChangePassword");
            Phone.WaitFor("UpdateOrChangePasswordPage");
            Settle();
            Phone.Type("Current Password", "Password1!");
            Phone.Type("New Password", "Password1!");
            Phone.Tap("UpdateOrChangePasswordPageUpdateButton");
            // A new password equal to the current one is refused before any wrong-password check.
            Phone.WaitFor("New Password cannot be the same as the Current Password");
            Phone.Tap("OK");

            Phone.Type("Current Password", "Wrong1pass!");
            Phone.Type("New Password", "Newpass1!");
            Phone.Tap("UpdateOrChangePasswordPageUpdateButton");
            Phone.WaitFor("We were unable to update your password!");
            Phone.Tap("OK");

            // The New Password field still holds Newpass1! from the previous try, so only the
            // current password is typed again; the sign-in check below depends on that.
            Phone.Type("Current Password", "Password1!");
            Phone.Tap("UpdateOrChangePasswordPageUpdateButton");
            Phone.WaitFor("Your password has been changed!");
            Assert.True(CanSignIn("buyer@example.com", "Newpass1!"));
        }

        [Fact]
        public void J38_J39_TheMailedConfirmationLinkConfirmsTheEmail_AndTheAccountTabShowsTheFullItems()
        {
            StartOnTabs();
            // This account's e-mail starts unconfirmed, which J42 relies on as well.
            SignIn("newbuyer@example.com");
            Phone.Tab(3);
            TapWhenShown("AccountOverviewPageVerifyEmailAddress");
            Phone.WaitFor("Email sent!");
            Phone.Tap("OK");
            Phone.WaitFor("newbuyer@example.com");

            // The mailed link goes through the browser first; the server's redirect target is then
            // opened in the app, and that target carries the confirmation.
            Phone.Link(OpenInTheBrowser(MailedLink("newbuyer@example.com", "confirm-email")));
            Phone.WaitFor("Success! Thank you for verifying your email.");
            Assert.True(Preferences.UserInfo.IsEmailConfirmed);
            Phone.Tap("EmailConfirmedPageContinueButton");
            // Continuing after the confirmation checks again and reports that the address is
            // already confirmed.
            Phone.WaitFor("your email address has already been confirmed");
            Phone.Tap("OK");
            ShowAccountTab();
            Phone.WaitFor("AccountOverviewPageRequestedPurchaseOffers");
            // Once confirmed, no verify-email item is left on the account tab.
            Assert.False(Phone.Screen().Contains("VerifyEmail"));
        }

        [Fact]
        public void J39_TheConfirmationFailureLink_ShowsTheVerifyError()
        {
            StartOnTabs();
            SignIn("newbuyer@example.com");
            // Opening the failure app link directly shows the error and leaves the stored flag
            // false.
            Phone.Link(ApiHelper.EmailFailureUrl);
            Phone.WaitFor("We could not verify your email address.");
            Assert.False(Preferences.UserInfo.IsEmailConfirmed);
        }

        [Fact]
        public void J41_UpdateProfileRefusesAnEmptyName_ThenSavesTheChanges()
        {
            StartOnTabs();
            SignIn();
            Phone.Tab(3);
            TapWhenShown("AccountSettingsPageUpdateProfile");
            Phone.WaitFor("ProfileSettingsPage");
            Settle();
            // Typing an empty string clears the first name, which the save must refuse.
            Phone.Type("UpdateProfilePageFirstNameEntry", "");
            Phone.Tap("UpdateProfilePageSaveButton");
            Phone.WaitFor("First Name can not be empty.");
            Phone.Tap("OK");

            Phone.Type("UpdateProfilePageFirstNameEntry", "Alexa");
            Phone.Type("UpdateProfilePagePhoneNumberEntry", "602-555-0199");
            Phone.Tap("UpdateProfilePageSaveButton");
            Phone.WaitFor("Changes saved!");
            WaitForTheToastToClose();
            Assert.Equal("Alexa", Preferences.UserInfo.FirstName);
            Assert.Equal("602-555-0199", Preferences.UserInfo.PhoneNumber);
        }

        [Fact]
        public void J42_TheAccountTabOfAGuestAndOfAnUnconfirmedUser_EachItemOpensWhatItNames()
        {
            StartOnTabs();
            Phone.Tab(3);
            Phone.WaitFor("AccountOverviewPageLoginButton");
            // A guest sees the login button and no sign-out item.
            Assert.False(Phone.Screen().Contains("AccountSettingsPageSignOut"));
            Phone.Tap("AccountOverviewPageLoginButton");
            Phone.WaitFor("LoginModalPage");
            // Back closes the login popup without signing in.
            Phone.Back();

            SignIn("newbuyer@example.com");
            ShowAccountTab();
            Phone.WaitFor("AccountSettingsPageSignOut");
            var screen = Phone.Screen();
            Assert.False(screen.Contains("AccountOverviewPageLoginButton"));
            // An unconfirmed user gets sign-out but not the purchase offers item.
            Assert.False(screen.Contains("AccountOverviewPageRequestedPurchaseOffers"));
            Phone.Tap("AccountOverviewPageVerifyEmailAddress");
            Phone.WaitFor("Email sent!");
            Phone.Tap("OK");
            Phone.WaitFor("ConfirmEmailPage");
            // Both the overview's verify item and the settings' verify item mail a link and open
            // the confirm page.
            Phone.Back();
            TapWhenShown("AccountSettingsPageVerifyEmail");
            Phone.WaitFor("Email sent!");
            Phone.Tap("OK");
            Phone.WaitFor("ConfirmEmailPage");
        }

        [Fact]
        public void J43_SignOutAfterTheConfirmation_LeavesAGuest()
        {
            StartOnTabs();
            SignIn();
            Phone.Tab(3);
            TapWhenShown("AccountSettingsPageSignOut");
            Phone.WaitFor("Please confirm you wish to sign out:");
            // Answering No keeps the session: the item stays on screen and the token stays stored.
            Confirm("No");
            Settle();
            Phone.WaitFor("AccountSettingsPageSignOut");
            Assert.NotNull(Preferences.AuthToken);

            Phone.Tap("AccountSettingsPageSignOut");
            Confirm("Yes");
            Phone.WaitFor("You have been signed out.");
            Phone.WaitFor("AccountOverviewPageLoginButton");
            Assert.Null(Preferences.AuthToken);
            Assert.Null(Preferences.UserInfo);
        }

        [Fact]
        public void J44_ClearDataSignsOutAndReturnsToOnboarding()
        {
            StartOnTabs();
            SignIn();
            Phone.Tab(3);
            TapWhenShown("AccountSettingsPageClearData");
            Confirm("Yes");
            Phone.WaitFor("OnboardingPage");
            // Clearing data resets the started flag, which sends the app back to onboarding, and
            // removes the token and the chosen market.
            Assert.False(Preferences.HasStarted);
            Assert.Null(Preferences.AuthToken);
            Assert.Null(Preferences.CurrentMarket);
        }

        [Fact]
        public void J45_DeleteAccountClosesItAndReturnsToOnboarding_AFailedRequestKeepsTheUserSignedIn()
        {
            StartOnTabs();
            SignIn();
            // The server is reset after sign-in, so the delete request fails; the app must keep
            // its token and show the error.
            CustomerApiServer.Reset();
            Phone.Tab(3);
            TapWhenShown("AccountSettingsPageDeleteAccount");
            Confirm("Delete");
            Phone.WaitFor("We could not delete your account.");
            Phone.Tap("OK");
            Assert.NotNull(Preferences.AuthToken);

            // After signing in again, the delete succeeds, the app returns to onboarding, and the
            // old password no longer signs in.
            SignIn();
            Phone.Tap("AccountSettingsPageDeleteAccount");
            Confirm("Delete");
            Phone.WaitFor("OnboardingPage");
            Assert.Null(Preferences.AuthToken);
            Assert.False(CanSignIn("buyer@example.com", "Password1!"));
        }
    }
}
