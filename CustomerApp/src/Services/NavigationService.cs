/*
 * Moves the app between pages by resolving view models to pages through FreshMvvm. It works
 * against either the onboarding navigation container or the tabbed container, depending on which
 * one is the application's main page. Most public navigation methods share the IsNavigating flag:
 * they return false if it is set, otherwise set it, delegate to the private GoToPage or a pop, and
 * clear it in a finally block. Pushes and pops run on the UI thread through IMainThread.
 * ProcessDeepLink matches incoming URIs against regular expressions, pulls tokens, keys or ids out
 * of the path or query, and opens the matching page with a model built from them.
 */
using CustomerApp.Common.Helpers;
using CustomerApp.Common.Interfaces;
using CustomerApp.Common.Models;
using CustomerApp.Common.Models.Enums;
using CustomerApp.Common.Models.InstantAccess;
using CustomerApp.Common.Models.Listings;
using CustomerApp.CustomControls;
using CustomerApp.Helpers.Enums;
using CustomerApp.Resx;
using CustomerApp.ViewModels;
using Essential.Interfaces;
using Essential.Interfaces.Enums;
using FreshMvvmExtended;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using PlatformType = Concrete.Mobile.Geolocation.Abstractions.PlatformType;
using Position = Xamarin.Forms.GoogleMaps.Position;

namespace CustomerApp.Services
{
    public class NavigationService : CustomerApp.Common.Interfaces.INavigationService
    {
        private readonly CustomerApp.Common.Interfaces.IAuthenticationService _AuthenticationService;
        private readonly CustomerApp.Common.Interfaces.IInstantAccessService _InstantAccessService;
        private readonly Concrete.Mobile.Logging.Abstractions.ILogger _Logger;
        private readonly CustomerApp.Common.Interfaces.IPlatformHelpers _PlatformHelpers;
        private readonly CustomerApp.Common.Interfaces.IPopupService _PopupService;
        private readonly IGeolocationPermissionsHelperService _geolocationPermissionsHelperService;

        public NavigationService(CustomerApp.Common.Interfaces.IAuthenticationService authenticationService, 
            CustomerApp.Common.Interfaces.IInstantAccessService instantAccessService,
            Concrete.Mobile.Logging.Abstractions.ILogger logger, 
            CustomerApp.Common.Interfaces.IPlatformHelpers platformHelpers, 
            CustomerApp.Common.Interfaces.IPopupService popupService,
            IGeolocationPermissionsHelperService geolocationPermissionsHelperService)
        {
            // Every dependency is required, so a missing registration fails here at construction
            // rather than later during navigation.
            _AuthenticationService = authenticationService ?? throw new ArgumentNullException(nameof(authenticationService));
            _InstantAccessService = instantAccessService ?? throw new ArgumentNullException(nameof(instantAccessService));
            _Logger = logger ?? throw new ArgumentNullException(nameof(logger));
            _PlatformHelpers = platformHelpers ?? throw new ArgumentNullException(nameof(platformHelpers));
            _PopupService = popupService ?? throw new ArgumentNullException(nameof(popupService));
            _geolocationPermissionsHelperService = geolocationPermissionsHelperService ?? throw new ArgumentNullException(nameof(geolocationPermissionsHelperService));
        }

        /// <summary>
        /// Guard shared by the public navigation methods and ProcessDeepLink; while it is true,
        /// GoBack, GoToPage&lt;T&gt;, ReplacePage, SwapToLogin, SwapToSignup and GoToInstantAccess
        /// return false without navigating.
        /// </summary>
        private bool IsNavigating { get; set; }

        /// <summary>
        /// Resolved from the FreshIOC container on every access rather than held in a field.
        /// </summary>
        private IMainThread MainThread => FreshIOC.Container.Resolve<Xamarin.Essentials.Interfaces.IMainThread>();

        public async Task<bool> GoBack(bool isModal = false, bool animate = true)
        {
            if (IsNavigating)
                return false;

            var success = false;
            IsNavigating = true;

            try
            {
                // Pops from the tab container's current page; unlike PopViewModel, it does not
                // consult UseOnboardingContainer.
                success = await MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    if (isModal)
                        await App.FreshTabNavContainer.CurrentPage.Navigation.PopModalAsync(animate);
                    else
                        await App.FreshTabNavContainer.CurrentPage.Navigation.PopAsync(animate);
                    return true;
                });
            }
            catch (Exception e)
            {
                // The exception is logged and swallowed, so success stays false and callers such
                // as HandleNavigationAfterDeepLinkAsync treat it as "could not go back".
                _Logger.Error("Error navigating back", e);
            }
            finally
            {
                IsNavigating = false;
            }

            return success;

        }

        /// <summary>
        /// Returns false without opening anything if another navigation is in flight; otherwise
        /// returns true once the browser call completes and false if it throws.
        /// </summary>
        public async Task<bool> GoToInstantAccess(CustomerApp.Common.Models.DispositionId dispositionId, CustomerApp.Common.Models.Listings.ListingSummary listing, string listingDescription = null, bool isModal = false, bool replace = false)
        {
            if (IsNavigating)
                return false;

            var success = false;
            IsNavigating = true;


            try
            {
                // A null listing throws here and is handled by the catch, like a failed browser
                // launch.
                await _PlatformHelpers.OpenInExternalBrowserAsync($"https://lanvilio.utourhomes.com/visitor/schedule-tour/date-time?tourPropertyId={listing.UTourHomesGuid}");
                _Logger.Log("InstantAccess_UTourHomes_Success", new Dictionary<string, string>()
                {
                    {"dispositionId", dispositionId.Id}
                });

                success = true;

            }
            catch (Exception e)
            {
                // Logs a failure event and the exception, then shows the Disabled denial alert;
                // since Disabled is neither NotVerified nor EmailVerificationRequired, only the
                // alert is shown.
                _Logger.Log("InstantAccess_UTourHomes_Failure", new Dictionary<string, string>()
                {
                    {"dispositionId", dispositionId.Id}
                });
                _Logger.Error("Error navigating to Instant Access page", e);
                await HandleInstantAccessDenial(InstantAccessAvailability.Disabled, listing, isModal, replace);

            }
            finally
            {
                IsNavigating = false;
            }
            return success;
        }

        /// <summary>
        /// Navigates to page corresponding to given ViewModel.
        /// </summary>
        public async Task<bool> GoToPage<T>(object args = null, bool isModal = false)
        {
            if (IsNavigating)
                return false;

            var success = false;
            IsNavigating = true;

            try
            {
                // The private overload does not check IsNavigating, which is why this call goes
                // through after the flag has just been set above.
                success = await this.GoToPage(typeof(T), args, isModal);
            }
            catch (Exception e)
            {
                _Logger.Error("Error navigating to page", e);
            }
            finally
            {
                IsNavigating = false;
            }

            return success;
        }

        /// <summary>
        /// Onboarding container: the landing page is rebuilt instead of navigating. Otherwise the
        /// search page is opened whenever GoBack returns false, whether because another navigation
        /// is running or because the pop threw.
        /// </summary>
        public async Task HandleNavigationAfterDeepLinkAsync()
        {
            if (UseOnboardingContainer())
            {
                var app = (App)Application.Current;
                app.ConfigureLandingPage();
            }
            else
            {
                if (!await GoBack())
                    await GoToPage<SearchViewModel>();
            }
        }

        /// <summary>
        /// Does not check or set IsNavigating; an exception from the pop, such as the
        /// InvalidOperationException for a missing navigation object, surfaces through the returned
        /// task.
        /// </summary>
        public Task<bool> PopViewModel(object args = null, bool isModal = false)
        {
            return MainThread.InvokeOnMainThreadAsync(async () =>
            {
                await ExecutePopActionByModelState(isModal: isModal);

                // After the pop, args go to ReverseInit on the view model of the page now on top.
                // In the tab case this only happens when the tab's current page is a
                // NavigationPage.
                if (UseOnboardingContainer())
                    ((Application.Current.MainPage as FreshNavigationContainer)?.CurrentPage?.BindingContext
                        as BaseViewModel)?.ReverseInit(args);
                else
                    ((App.FreshTabNavContainer.CurrentPage as NavigationPage)?.CurrentPage.BindingContext
                        as BaseViewModel)?.ReverseInit(args);

                return true;
            });
        }

        /// <summary>
        /// Declared async void, so callers cannot await it; all errors are caught and logged
        /// inside. The flag is set without checking it first, so other guarded navigation requests
        /// made during processing return false.
        /// </summary>
        public async void ProcessDeepLink(Uri uri)
        {
            IsNavigating = true;

            try
            {
                // Reset links arrive in two forms: a token in the path after "reset-password/", or
                // email and code as query parameters.
                if (System.Text.RegularExpressions.Regex.IsMatch
                    (uri.AbsoluteUri, "(?:lanvilio.*\\/(?:reset-password\\/)(.*))") ||
                    System.Text.RegularExpressions.Regex.IsMatch
                    (uri.AbsoluteUri, "(?:lanvilio.*\\/(?:reset-password\\?email=)(.*)(?:&code=)(.*))"))
                {
                    string email = null;
                    string code;
                    // An empty query means the path form; the email is then left null in the
                    // request.
                    if (string.IsNullOrEmpty(uri.Query))
                    {
                        // The token sits in the path, after "reset-password/".
                        code = System.Text.RegularExpressions.Regex.Match
                            (uri.AbsoluteUri, "(?:lanvilio.*\\/(?:reset-password\\/)(.*))").Groups[1].Value;
                    }
                    else
                    {
                        var queryparams = uri.Query.Split('&');
                        email = queryparams[0].Substring(7).Replace("%40", "@");
                        code = queryparams[1].Substring(5);
                    }

                    var changePasswordRequest = new ChangePasswordRequest { Code = code, Email = email };
                    await GoToPage(typeof(ResetPasswordViewModel), changePasswordRequest);
                }
                else if (System.Text.RegularExpressions.Regex.IsMatch(uri.AbsoluteUri, "(?:lanvilio.*\\/(?:verify-email\\/?)(.*))") ||
                    System.Text.RegularExpressions.Regex.IsMatch
                    (uri.AbsoluteUri, "(?:lanvilio.*\\/(?:confirm-email\\?email=)(.*)(?:&code=)(.*)(?:&successUrl=)(.*)(?:&failureUrl=)(.*))"))
                {
                    // A verify link that carries a query string shows an error toast instead of
                    // the confirmation page; the return still runs the finally block.
                    if (!string.IsNullOrEmpty(uri.Query))
                    {
                        await _PopupService.DisplayToastNotification(AppResources.MessageVerifyEmailError, type: "error", duration: 5000);
                        return;
                    }

                    // The confirmation page is opened with an empty string as its argument.
                    await GoToPage(typeof(EmailConfirmedViewModel), "");
                }
                else if (System.Text.RegularExpressions.Regex.IsMatch
                    (uri.AbsoluteUri, "(?:sell.*\\/(?:request-offer\\/)(.*)\\/pending-images)"))
                {
                    var key = uri.AbsoluteUri.Split('/')[4];

                    var model = new Common.Models.Requests.UploadImagesRequest 
                    {
                        Key = key
                    };

                    // In the onboarding container the link is matched but nothing is opened.
                    if (!UseOnboardingContainer())
                    {
                        await GoToPage(typeof(AddPhotosViewModel), model);
                    }
                }
                else if (System.Text.RegularExpressions.Regex.IsMatch(uri.AbsoluteUri, "(?:buy.*\\/(?:homes\\/)(.*)\\/.*)"))
                {
                    // For the path "/homes/op-123/slug", Segments is "/", "homes/", "op-123/",
                    // "slug", so index 2 with the slash removed gives "op-123".
                    var id = uri.Segments[2].Replace("/", "");
                    if (!UseOnboardingContainer())
                    {
                        _Logger.Log("ConsumedListingShare", new Dictionary<string, string>()
                        {
                            {"listingId", id}
                        });

                        await GoToPage(typeof(DispositionDetailsViewModel), Common.Models.DispositionId.Parse(id));
                    }
                }
                else if (System.Text.RegularExpressions.Regex.IsMatch(uri.AbsoluteUri, "(?:buy.*\\/(.*)\\/(feedback\\/)(.*))"))
                {
                    // Errors are caught here with their own log message, so a malformed feedback
                    // link does not reach the outer handler.
                    try
                    {
                        var listingId = uri.Segments[1]?.Replace("/", "");
                        // For "/op-123/feedback/KEY" the segments are "/", "op-123/", "feedback/",
                        // "KEY". The key is taken as-is, so a trailing slash on it would be kept.
                        var instantAccessKey = uri.Segments[3];

                        // The listing id is read as in share links ("op-123").
                        var feedbackData = new FeedbackData { InstantAccessKey = instantAccessKey, ListingId = DispositionId.Parse(listingId) };
                        await GoToPage(typeof(FeedbackViewModel), feedbackData);
                    }
                    catch (Exception e)
                    {
                        _Logger.Error("Error handling feedback deeplink", e);
                    }
                }
            }
            catch (Exception e)
            {
                // The full URI is included in the log so the unhandled link can be identified.
                _Logger.Error("Error processing deep link url: " + uri.AbsoluteUri, e);
            }
            finally
            {
                IsNavigating = false;
            }
        }

        /// <summary>
        /// Navigates to page corresponding to given ViewModel and replaces current page in the stack.
        /// </summary>
        /// <param name="args"></param>
        public async Task<bool> ReplacePage<T>(object args = null, bool isModal = false)
        {
            if (IsNavigating)
                return false;

            var success = false;
            IsNavigating = true;

            try
            {
                // Passes replace as true; the page below is only removed for a non-modal push in
                // the tab container, since both the onboarding branch and the modal branch of
                // GoToPage ignore replace.
                success = await this.GoToPage(typeof(T), args, isModal, true);
            }
            catch (Exception e)
            {
                _Logger.Error("Error replacing and navigating to page", e);
            }
            finally
            {
                IsNavigating = false;
            }

            return success;
        }

        public async Task<bool> SwapToLogin(SignupLoginData args = null, bool isModal = false)
        {
            if (IsNavigating)
                return false;

            var success = false;
            IsNavigating = true;

            try
            {
                // Replacing means the login page takes the signup page's place in the stack, so
                // going back skips the page that was swapped out.
                success = await this.GoToPage(typeof(LoginModalViewModel), args, isModal, true);
            }
            catch (Exception e)
            {
                _Logger.Error("Error navigating between signup and login pages", e);
            }
            finally
            {
                IsNavigating = false;
            }

            return success;
        }

        public async Task<bool> SwapToSignup(SignupLoginData args = null, bool isModal = false)
        {
            if (IsNavigating)
                return false;

            var success = false;
            IsNavigating = true;

            try
            {
                // Mirror of SwapToLogin with the signup view model in the replaced slot.
                success = await this.GoToPage(typeof(SignupModalViewModel), args, isModal, true);
            }
            catch (Exception e)
            {
                _Logger.Error("Error navigating between signup and login pages", e);
            }
            finally
            {
                IsNavigating = false;
            }

            return success;
        }

        /// <summary>
        /// Returns true if the main page is the onboarding navigation container.
        /// </summary>
        public bool UseOnboardingContainer()
        {
            // Compares exact types, so a subclass of either container also yields false. A null
            // MainPage throws, is logged and falls through to false.
            try
            {
                if (Application.Current.MainPage.GetType() == typeof(FreshNavigationContainer))
                {
                    return true;
                }
                if (Application.Current.MainPage.GetType() == typeof(FreshIconTabbedNavigationContainer))
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                _Logger.Error("Error UseOnboardingContainer", e);
            }

            return false;
        }

        public void GoToListingsTab()
        {
            // Selects the tab by position in the container; index 0 is the first tab.
            App.FreshTabNavContainer.SetTabPage(0);
        }

        public void GoToMyLanvilioTab()
        {
            // Index 3 selects the fourth tab of the tab container.
            App.FreshTabNavContainer.SetTabPage(3);
        }


        private async Task ExecutePopActionByModelState(bool animate = true, bool isModal = false)
        {
            // Picks the same navigation object that GoToPage pushes onto, so pops undo pushes made
            // in the same container.
            var navObj = GetNavigationByCurrentState();

            if (navObj == null)
                throw new InvalidOperationException("Unable to continue. Navigation service not found");

            if (isModal)
                await navObj.PopModalAsync(animate);
            else
                await navObj.PopAsync(animate);
        }

        /// <summary>
        /// Callback for the geolocation confirmation popup: a true response opens the app's system
        /// settings through the platform implementation. It always returns false.
        /// </summary>
        private async Task<bool> GeolocationPermissionsResponseHelper(bool response)
        {
            await Task.Delay(0);
            if (response)
            {
                CustomerApp.Common.Interfaces.IAppSettingsInterface appSettings = DependencyService.Get<IAppSettingsInterface>();
                appSettings.OpenAppSettings();
            }
                
            return false;
        }

        private Xamarin.Forms.INavigation GetNavigationByCurrentState()
        {
            // Onboarding uses the main page's navigation; otherwise the tab container's current
            // tab is used, so pushes and pops stay within that tab.
            return UseOnboardingContainer()
                ? Application.Current.MainPage.Navigation
                : App.FreshTabNavContainer.CurrentPage.Navigation;
        }

        private async Task<bool> GoToPage(Type viewModel, object args, bool isModal = false, bool replace = false)
        {
            var success = false;
            // The page and its view model are resolved with args before switching to the UI
            // thread, so resolution errors propagate to the caller's catch.
            var page = FreshViewModelResolver.ResolveViewModel(viewModel, args);

            if (UseOnboardingContainer())
            {
                // The onboarding container always gets a plain push; isModal and replace have no
                // effect here.
                success = await MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    await Application.Current.MainPage.Navigation.PushAsync(page);
                    return true;
                });
            }
            else
            {
                success = await MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    var navObj = App.FreshTabNavContainer.CurrentPage.Navigation;

                    if (isModal)
                    {
                        await navObj.PushModalAsync(page);
                    }
                    else
                    {
                        await navObj.PushAsync(page);

                        if (replace)
                        {
                            // Runs after the push, so the new page is last and the previous page
                            // is at Count - 2. For example, stack [A, B] after pushing C is [A, B,
                            // C], and removing index 1 leaves [A, C].
                            var pageToRemove = navObj.NavigationStack[navObj.NavigationStack.Count - 2];
                            navObj.RemovePage(pageToRemove);
                        }
                    }
                    return true;
                });
            }

            return success;
        }

        private async Task<bool> HandleGeolocationDisabled()
        {
            // Shows the settings prompt with GeolocationPermissionsResponseHelper as its callback;
            // the method returns false regardless of the user's choice.
            await _PopupService.DisplayConfirmationPopup(
														AppResources.TitleNoGeolocation,
														AppResources.StringPermissionDeniedDescription,
														AppResources.StringGoToSettings,
														AppResources.ButtonCancel,
														GeolocationPermissionsResponseHelper);
            return false;
        }

        private async Task HandleInstantAccessDenial(InstantAccessAvailability availabilityResult, ListingSummary listing, bool isModal = false, bool replace = false)
        {
            var reason = availabilityResult.GetFriendlyText();
            // NotVerified sends the user to identity verification with the listing and shows no
            // alert.
            if(availabilityResult == InstantAccessAvailability.NotVerified)
            {
                var iaModelData = new VerifyIdentificationData() { DispositionId = listing.Id, ListingSummary = listing };
                await GoToPage(typeof(VerifyIdentificationInfoViewModel), iaModelData, isModal, replace);
                return;
            }                

            // Every other result shows an alert carrying the result's friendly text as its
            // message.
            await _PopupService.DisplayAlertPopup(AppResources.TitleInstantAccessNotAvailable, AppResources.StringOK, reason);

            // The confirmation email is sent only after the alert call has completed.
            if (availabilityResult == InstantAccessAvailability.EmailVerificationRequired)
            {
                await _AuthenticationService.SendEmailConfirmationAsync();
            }
        }

        /// <summary>
        /// Checks run in order: call choice, system capability with geolocation setup, user
        /// eligibility, then distance to the listing. The first one that fails stops the flow with
        /// a popup or action and returns false.
        /// </summary>
        private async Task<bool> InstantAccessGatedCommunityPopupHelper(bool callNow, CustomerApp.Common.Models.DispositionId id, CustomerApp.Common.Models.Listings.ListingSummary listing,
            string listingDescription, bool isModal, bool replace)
        {
            if (callNow)
            {
                // Choosing to call opens the phone dialer and skips all instant access checks.
                await _PlatformHelpers.OpenInPhone("18005550199");
                return false;
            }

            // When the system cannot yet grant instant access, geolocation must be enabled and
            // permitted before a position is requested; either failure shows the settings prompt.
            if (!_InstantAccessService.SystemCanInstantAccess())
            {
                if (await _geolocationPermissionsHelperService.IsGeolocationDisabledAsync())
                {
                    return await HandleGeolocationDisabled();
                }

                if (!await _geolocationPermissionsHelperService.RequestGeolocationPermissionSuccessfulAsync("NavigationService"))
                {
                    return await HandleGeolocationDisabled();
                }

                await _geolocationPermissionsHelperService.RequestGeolocationPositionAsync();
            }

            if (!_InstantAccessService.UserCanInstantAccess())
            {
                await _PopupService.DisplayAlertPopup(AppResources.TitleInstantAccessNotAvailable, AppResources.ButtonOk, AppResources.MessageInstantAccessNotAvailable);
                return false;
            }

            // Distance is measured against the listing's own coordinate; a null listing or
            // coordinate would throw here.
            if (!_InstantAccessService.IsInCodeDistance(new Position(listing.Coordinate.Latitude, listing.Coordinate.Longitude)))
            {
                await _PopupService.DisplayAlertPopup(AppResources.TitleTooFar, AppResources.ButtonOk, AppResources.MessageInstantAccessTooFar);
                return false;
            }

            var iaModelData = new InstantAccessData() { DispositionId = id, ListingSummary = listing };
            // An empty description is not copied, leaving the model's default value.
            if (!string.IsNullOrEmpty(listingDescription))
            {
                iaModelData.ListingDescription = listingDescription;
            }

            return await GoToPage(typeof(InstantAccessViewModel), iaModelData, isModal, replace);
        }

        private async Task<bool> UnauthenticatedInstantAccessHelper(bool goToLogin)
        {
            // Declining returns false without navigating; accepting opens the login page with
            // onboarding instant access off and returns true.
            if (goToLogin)
            {
                await GoToPage(typeof(LoginModalViewModel), new SignupLoginData() { IsOnboardingInstantAccess = false }, false);
            }

            return goToLogin;
        }
    }
}
