/*
 * Runs a three-step identity check in which the user photographs the front of a driver's license,
 * then the back, then a selfie. Each photo goes to the opportunities API before the flow
 * continues. Each step's upload command is handed to a modal page, and the modal invokes it. The
 * command then calls GetPhotoAsync, which reports the outcome as a string: empty for success,
 * Cancelled, GenericError, or a friendly failure message. Success sets that step's flag.
 * ExecuteContinue walks the flags in order and opens the first unfinished step. Once all three are
 * set, it re-confirms with the authentication service and navigates on.
 */
using CustomerApp.Common.Extensions;
using CustomerApp.Common.Interfaces;
using CustomerApp.Common.Models;
using CustomerApp.Common.Models.CustomerVerification;
using CustomerApp.Common.Models.Enums;
using CustomerApp.Common.Models.InstantAccess;
using CustomerApp.Common.Models.Listings;
using CustomerApp.Pages;
using CustomerApp.Resx;
using Newtonsoft.Json;
using Plugin.Media.Abstractions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using IMedia = Concrete.Mobile.Media.ICrossMedia;
using IPermissions = CustomerApp.Common.Interfaces.ICrossPermissions;

namespace CustomerApp.ViewModels
{
    public class VerifyIdentificationViewModel : BaseViewModel
    {
        #region private fields

        readonly IInstantAccessService _instantAccessService;
        readonly IAuthenticationService _authenticationService;
        readonly IOpportunitiesApiService _opportunitiesApiService;
        readonly IMedia _crossMedia;
        readonly IPlatformHelpers _platformHelpers;
        readonly IPermissions _crossPermissions;

        ListingSummary _listingSummary;

        DispositionId _disposition;

        bool _isOnboardingInstantAccess;

        bool _stepOneComplete;

        bool _stepTwoComplete;

        bool _stepThreeComplete;

        bool _showHelp;

        bool _showSteps = true;

        /// <summary>
        /// Sentinel returned by GetPhotoAsync when no upload result should be shown: the camera
        /// produced nothing, or there was no access token. Callers compare it by string value and
        /// return silently.
        /// </summary>
        readonly string Cancelled = "Cancelled";

        /// <summary>
        /// Sentinel returned by HandleIdApiError when no friendly message matches. Upload handlers
        /// swap it for the generic upload-failed resource text before showing it.
        /// </summary>
        public readonly string GenericError = "Error";

        #endregion

        /// <summary>
        /// Every dependency is required, and a null one throws ArgumentNullException at once. Each
        /// command wraps an async method, so the bound UI can fire it without awaiting.
        /// </summary>
        public VerifyIdentificationViewModel(IInstantAccessService instantAccessService,
                                                  IAuthenticationService authenticationService,
                                                  IMedia crossMedia,
                                                  IOpportunitiesApiService opportunitiesApiService,
                                                  IPlatformHelpers platformHelpers,
                                                  IPermissions crossPermissions)
        {
            _instantAccessService = instantAccessService ?? throw new ArgumentNullException(nameof(instantAccessService));
            _authenticationService = authenticationService ?? throw new ArgumentNullException(nameof(authenticationService));
            _opportunitiesApiService = opportunitiesApiService ?? throw new ArgumentNullException(nameof(opportunitiesApiService));
            _crossMedia = crossMedia ?? throw new ArgumentNullException(nameof(crossMedia));
            _platformHelpers = platformHelpers ?? throw new ArgumentNullException(nameof(platformHelpers));
            _crossPermissions = crossPermissions ?? throw new ArgumentNullException(nameof(crossPermissions));

            // Commands
            ShowUploadDriversLicenseFrontInstructionsCommand = new Command(async () => await ShowUploadDriverLicenseFrontStep());
            ShowUploadDriversLicenseBackInstructionsCommand = new Command(async () => await ShowUploadDriverLicenseBackStep());
            ShowUploadSelfieInstructionsCommand = new Command(async () => await ShowUploadSelfieStep());
            UploadDriverLicenseFrontCommand = new Command(async () => await ExecuteUploadDriverLicenseFront());
            UploadDriverLicenseBackCommand = new Command(async () => await ExecuteUploadDriverLicenseBack());
            UploadSelfieCommand = new Command(async () => await ExecuteUploadSelfie());
            ContinueCommand = new Command(async () => await ExecuteContinue());   
            GetHelpCommand = new Command(async () => await ExecuteGetHelpCommand());
        }

        #region commands

        public ICommand ShowUploadDriversLicenseFrontInstructionsCommand { get; }

        public ICommand ShowUploadDriversLicenseBackInstructionsCommand { get; }

        public ICommand ShowUploadSelfieInstructionsCommand { get; }

        public ICommand UploadDriverLicenseFrontCommand { get; }

        public ICommand UploadDriverLicenseBackCommand { get; }

        public ICommand UploadSelfieCommand { get; }

        public ICommand ContinueCommand { get; }

        public ICommand GetHelpCommand { get; }

        #endregion

        #region properties

        public ListingSummary ListingSummary
        {
            get => _listingSummary;
            set
            {
                if (Equals(_listingSummary, value))
                {
                    return;
                }

                _listingSummary = value;
                RaisePropertyChanged(nameof(ListingSummary));
            }
        }

        public DispositionId DispositionId
        {
            get => _disposition;
            set
            {
                if (_disposition == value)
                {
                    return;
                }

                _disposition = value;
                RaisePropertyChanged(nameof(DispositionId));
            }
        }

        /// <summary>
        /// Set only from Init. It chooses the final navigation in ExecuteContinue: the instant
        /// access page, or a reset of the root navigation.
        /// </summary>
        bool IsOnboardingInstantAccess
        {
            get => _isOnboardingInstantAccess;
            set
            {
                if (_isOnboardingInstantAccess == value)
                {
                    return;
                }

                _isOnboardingInstantAccess = value;
                RaisePropertyChanged(nameof(IsOnboardingInstantAccess));
            }
        }

        App CurrentApp => Application.Current as App;

        /// <summary>
        /// Each step setter also raises AllPhotosUploaded, because that property is derived from
        /// all three flags and has no setter of its own to notify bindings.
        /// </summary>
        public bool StepOneComplete
        {
            get => _stepOneComplete;
            set
            {
                if (_stepOneComplete == value)
                {
                    return;
                }

                _stepOneComplete = value;
                RaisePropertyChanged(nameof(AllPhotosUploaded));
                RaisePropertyChanged(nameof(StepOneComplete));
            }
        }

        public bool StepTwoComplete
        {
            get => _stepTwoComplete;
            set
            {
                if (_stepTwoComplete == value)
                {
                    return;
                }

                _stepTwoComplete = value;
                RaisePropertyChanged(nameof(AllPhotosUploaded));
                RaisePropertyChanged(nameof(StepTwoComplete));
            }
        }

        public bool StepThreeComplete
        {
            get => _stepThreeComplete;
            set
            {
                if (_stepThreeComplete == value)
                {
                    return;
                }

                _stepThreeComplete = value;
                RaisePropertyChanged(nameof(AllPhotosUploaded));
                RaisePropertyChanged(nameof(StepThreeComplete));
            }
        }

        /// <summary>
        /// True only when all three step flags are set. For example, front and back done but no
        /// selfie gives false.
        /// </summary>
        public bool AllPhotosUploaded => StepOneComplete && StepTwoComplete && StepThreeComplete;

        public bool ShowHelp
        {
            get => _showHelp;
            set
            {
                if (_showHelp == value)
                {
                    return;
                }

                _showHelp = value;
                RaisePropertyChanged(nameof(ShowHelp));
            }
        }

        public bool ShowSteps
        {
            get => _showSteps;
            set
            {
                if (_showSteps == value)
                {
                    return;
                }

                _showSteps = value;
                RaisePropertyChanged(nameof(ShowSteps));
            }
        }

        #endregion

        /// <summary>
        /// Copies listing, disposition and onboarding mode from the navigation payload. Any other
        /// payload type leaves the defaults, which means ExecuteContinue takes the non-onboarding
        /// path.
        /// </summary>
        public override void Init(object initData)
        {
            base.Init(initData);

            if (initData is VerifyIdentificationData data)
            {
                ListingSummary = data.ListingSummary;
                DispositionId = data.DispositionId;
                IsOnboardingInstantAccess = data.IsOnboardingInstantAccess;
            }
        }

        /// <summary>
        /// Runs when a page pushed from here returns. It clears any busy indicator left on, then
        /// resumes the flow at the first unfinished step.
        /// </summary>
        public override async Task ReverseInitAsync(object returnedData)
        {
            SetBusyFlag(false);
            await base.ReverseInitAsync(returnedData);
            await ExecuteContinue();
        }

        /// <summary>
        /// Each time the page appears, camera support and permission are checked first, then the
        /// existing verification is queried. The verification result is not used here.
        /// </summary>
        protected override async Task ViewIsAppearingAsync(object sender, EventArgs e)
        {
            await base.ViewIsAppearingAsync(sender, e);

            _Logger.Log("VerifyIdentificationPageAppearing");

            await CheckForCameraPermissionsAsync();
            await CheckForExistingIdentityVerificationAsync();
        }

        /// <summary>
        /// Returns nothing. The outcome shows only through ShowSteps, ShowHelp and the alert. It
        /// first resets both flags to the normal state, so a later successful check clears an
        /// earlier camera-issue display.
        /// </summary>
        async Task CheckForCameraPermissionsAsync()
        {
            // Check that the phone has a functioning camera
            ShowHelp = false;
            ShowSteps = true;
            await _crossMedia.Initialize();

            // A device without a camera or without photo capture support stops here and never
            // reaches the permission request.
            if (!_crossMedia.IsCameraAvailable || !_crossMedia.IsTakePhotoSupported)
            {
                await DisplayCameraIssueAlertAndDisableSteps();
                return;
            }

            // Check that we have camera permissions given to the app
            if (!await _crossPermissions.HasCameraPermissionAsync())
            {
                // Permission is requested only when not already held. Any status other than
                // Granted, such as denied, gets the same alert as a missing camera.
                var result = await _crossPermissions.RequestCameraPermissionAsync();
                if (result != global::Plugin.Permissions.Abstractions.PermissionStatus.Granted)
                {
                    await DisplayCameraIssueAlertAndDisableSteps();
                }
            }
        }

        /// <summary>
        /// Hides the step list and shows help before alerting, so the page is already in its
        /// fallback state while the alert is open.
        /// </summary>
        async Task DisplayCameraIssueAlertAndDisableSteps()
        {
            ShowSteps = false;
            ShowHelp = true;
            await _PopupService.DisplayAlertPopup(
                AppResources.TitleUhOh,
                AppResources.ButtonOk,
                AppResources.MessageIdentityVerificationCameraIssue).ConfigureAwait(true);
            _Logger.Log("IdentityVerification_MissingCameraOrCameraPermission");
        }

        /// <summary>
        /// True only when the service returns a response whose DriversLicenseConfirmed is true. A
        /// null response, false, or any exception gives false. The busy flag is cleared in finally
        /// on every path.
        /// </summary>
        async Task<bool> CheckForExistingIdentityVerificationAsync()
        {
            try
            {
                SetBusyFlag(true);
                var response = await _authenticationService.CheckDriversLicenseConfirmationAsync();
                return response?.DriversLicenseConfirmed == true;
            }
            catch (Exception ex)
            {
                _Logger.Error("Error occured while attempting to check driver's license confirmation", ex);

                return false;
            }
            finally
            {
                SetBusyFlag(false);
            }
        }

        async Task ShowUploadDriverLicenseFrontStep()
        {
            var description = new FormattedString();
            description.Spans.Add(new Span { Text = AppResources.VerifyIdentificationStepModalPageModal1DescriptionLine1 });
            description.Spans.Add(new Span { Text = "\n" });
            description.Spans.Add(new Span { Text = AppResources.VerifyIdentificationStepModalPageModal1DescriptionLine2Part1, FontAttributes = FontAttributes.Bold });
            description.Spans.Add(new Span { Text = AppResources.VerifyIdentificationStepModalPageModal1DescriptionLine2Part2 });

            var modal = (VerifyIdentificationStepModalPage)FreshMvvmExtended.FreshViewModelResolver.ResolveViewModel<VerifyIdentificationStepModalViewModel>(new VerifyIdentificationStepModalData
            {
                Title = AppResources.VerifyIdentificationStepModalPageModalTitle,
                Description = description,
                ImageUrl = "license_front.svg",
                Command = UploadDriverLicenseFrontCommand
            });

            await _PopupService.ShowPopup(modal);
        }

        /// <summary>
        /// Same layout as the front step, with the back-of-license resources, image and upload
        /// command.
        /// </summary>
        async Task ShowUploadDriverLicenseBackStep()
        {
            var description = new FormattedString();
            description.Spans.Add(new Span { Text = AppResources.VerifyIdentificationStepModalPageModal2DescriptionLine1 });
            description.Spans.Add(new Span { Text = "\n" });
            description.Spans.Add(new Span { Text = AppResources.VerifyIdentificationStepModalPageModal2DescriptionLine2Part1, FontAttributes = FontAttributes.Bold });
            description.Spans.Add(new Span { Text = AppResources.VerifyIdentificationStepModalPageModal2DescriptionLine2Part2 });

            var modal = (VerifyIdentificationStepModalPage)FreshMvvmExtended.FreshViewModelResolver.ResolveViewModel<VerifyIdentificationStepModalViewModel>(new VerifyIdentificationStepModalData
            {
                Title = AppResources.VerifyIdentificationStepModalPageModalTitle,
                Description = description,
                ImageUrl = "license_back.svg",
                Command = UploadDriverLicenseBackCommand
            });

            await _PopupService.ShowPopup(modal);
        }

        /// <summary>
        /// The selfie description has two plain lines and no bold part.
        /// </summary>
        async Task ShowUploadSelfieStep()
        {
            var description = new FormattedString();
            description.Spans.Add(new Span { Text = AppResources.VerifyIdentificationStepModalPageModal3DescriptionLine1 });
            description.Spans.Add(new Span { Text = "\n" });
            description.Spans.Add(new Span { Text = AppResources.VerifyIdentificationStepModalPageModal3DescriptionLine2 });

            var modal = (VerifyIdentificationStepModalPage)FreshMvvmExtended.FreshViewModelResolver.ResolveViewModel<VerifyIdentificationStepModalViewModel>(new VerifyIdentificationStepModalData
            {
                Title = AppResources.VerifyIdentificationStepModalPageModalTitle,
                Description = description,
                ImageUrl = "selfie.svg",
                Command = UploadSelfieCommand
            });

            await _PopupService.ShowPopup(modal);
        }

        /// <summary>
        /// Unlike the later steps, this one is not gated, so it can be retried even after it is
        /// complete.
        /// </summary>
        async Task ExecuteUploadDriverLicenseFront()
        {
            _Logger.Log("IdentityVerification_Process_Started");

            var result = await GetPhotoAsync(CustomerApp.Common.Models.CustomerVerification.PhotoType.DriverLicenseFront);

            // GetPhotoAsync can return with the busy flag still set, so it is cleared here before
            // any popup is shown.
            SetBusyFlag(false);

            if (result == Cancelled)
            {
                return;
            }

            // A non-empty result that is not Cancelled is a failure. GenericError becomes the
            // generic upload-failed text, and any other value is a friendly message from settings
            // that is shown as it is.
            if (!string.IsNullOrEmpty(result))
            {
                await _PopupService.DisplayAlertPopup(
                    AppResources.TitleUhOh,
                    AppResources.ButtonOk,
                    result == GenericError ? AppResources.MessageIdentityVerificationUploadFailed : result);
                _Logger.Log("IdentityVerification_IdFront_Failure", new Dictionary<string, string> { {"error", result} });
            }
            else
            {
                await _PopupService.DisplayToastNotification(AppResources.MessageIdentityVerificationUploadSuccess, "success", 1500);
                _Logger.Log("IdentityVerification_IdFront_Success");
                // Set only after a clean upload result, and that is what unlocks the
                // back-of-license step.
                StepOneComplete = true;
            }
        }

        /// <summary>
        /// Ignored until the front is complete, which enforces the step order even if the command
        /// is fired directly.
        /// </summary>
        async Task ExecuteUploadDriverLicenseBack()
        {
            if (!StepOneComplete)
            {
                return;
            }

            var result = await GetPhotoAsync(CustomerApp.Common.Models.CustomerVerification.PhotoType.DriverLicenseBack);

            SetBusyFlag(false);

            if (result == Cancelled)
            {
                return;
            }

            if (!string.IsNullOrEmpty(result))
            {
                await _PopupService.DisplayAlertPopup(
                    AppResources.TitleUhOh,
                    AppResources.ButtonOk,
                    result == GenericError ? AppResources.MessageIdentityVerificationUploadFailed : result);

                _Logger.Log("IdentityVerification_IdBack_Failure", new Dictionary<string, string> { { "error", result } });
            }
            else
            {
                await _PopupService.DisplayToastNotification(AppResources.MessageIdentityVerificationUploadSuccess, "success", 1500);
                _Logger.Log("IdentityVerification_IdBack_Success");
                StepTwoComplete = true;
            }
        }

        /// <summary>
        /// Requires both license sides. With only the front done, the command does nothing.
        /// </summary>
        async Task ExecuteUploadSelfie()
        {
            if (!StepOneComplete || !StepTwoComplete)
            {
                return;
            }

            var result = await GetPhotoAsync(CustomerApp.Common.Models.CustomerVerification.PhotoType.Face);

            SetBusyFlag(false);

            if (result == Cancelled)
            {
                return;
            }

            if (!string.IsNullOrEmpty(result))
            {
                await _PopupService.DisplayAlertPopup(
                    AppResources.TitleUhOh,
                    AppResources.ButtonOk,
                    result == GenericError ? AppResources.MessageIdentityVerificationUploadFailed : result);

                _Logger.Log("IdentityVerification_Selfie_Failure", new Dictionary<string, string> { { "error", result } });
            }
            else
            {
                await _PopupService.DisplayToastNotification(AppResources.MessageIdentityVerificationUploadSuccess, "success", 1500);
                _Logger.Log("IdentityVerification_Selfie_Success");
                StepThreeComplete = true;
            }
        }

        /// <summary>
        /// Returns an empty string on success, Cancelled when there is no image or no access token,
        /// and otherwise HandleIdApiError's output. Camera checks run again first, though their
        /// outcome does not stop the capture attempt.
        /// </summary>
        async Task<string> GetPhotoAsync(CustomerApp.Common.Models.CustomerVerification.PhotoType photoType)
        {
            var result = "";

            await CheckForCameraPermissionsAsync();

            SetBusyFlag(true);

            var imageBlob = await GenerateImageBlob().ConfigureAwait(true);

            // GenerateImageBlob clears the busy flag in its finally block, so it is set again here
            // to cover the upload.
            SetBusyFlag(true);

            if (imageBlob == null)
            {
                return Cancelled;
            }

            // The image bytes are sent as Base64 text tagged as JPG, with the requested photo
            // type, so the response can be matched against that type.
            var photo = new Photo
            {
                Content = Convert.ToBase64String(imageBlob),
                FileType = CustomerApp.Common.Models.CustomerVerification.FileType.JPG,
                PhotoType = photoType
            };

            var accessToken = await _authenticationService.GetAccessToken();

            if (accessToken == null)
            {
                await HandleUnexpectedApiError(true, true);
                return Cancelled;
            }

            // The access token is sent with a Bearer prefix inside the request body.
            var (status, response) = await _opportunitiesApiService.UploadIdentificationPhotoAsync(new PhotoVerificationRequest
            {
                Token = "Bearer " + accessToken,
                PhotoVerification = new PhotoVerification
                {
                    Photos = new List<Photo> { photo }
                }
            });

            // Any status other than Success counts as failure. The raw response is logged only
            // when it has text, and the user gets the generic error.
            if (status != ResponseCode.Success)
            {
                if (!string.IsNullOrEmpty(response))
                {
                    _Logger.Log("IdentityVerification_PhotoUpload_Error", new Dictionary<string, string> { { "error", response } });
                }

                return HandleIdApiError();
            }

            // Starts from an empty instance so that a deserialization exception, which is only
            // logged, leaves Photos unset and leads to the error path below.
            var photoVerification = new PhotoVerification();
            try
            {
                photoVerification = JsonConvert.DeserializeObject<PhotoVerification>(response);
            }
            catch (Exception e)
            {
                _Logger.Error($"Failed to parse PhotoVerification.  Plain-text: {response}", e);
            }

            // Only the first photo in the response is examined. It must exist and must carry the
            // same type that was uploaded, or the result is an error.
            var photoStatus = photoVerification.Photos?.FirstOrDefault();

            if (photoStatus == null || photoStatus?.PhotoType != photoType)
            {
                return HandleIdApiError();
            }

            try
            {
                // Only a status that parses to a PhotoStatus other than Received is a failure, and
                // its failure reason is used to look up a friendly message. A status that does not
                // parse falls through to the success result.
                if (Enum.TryParse(photoStatus.PhotoStatus, out PhotoStatus parsedPhotoStatus) &&
                    parsedPhotoStatus != PhotoStatus.Received)
                {
                    return HandleIdApiError(photoStatus?.PhotoFailureReason);
                }

                return result;
            }
            catch (Exception e)
            {
                _Logger.Error($"Failed to parse PhotosStatus {photoStatus.PhotoStatus}", e);
                return HandleIdApiError();
            }
        }

        /// <summary>
        /// Always turns on the help display. If a reason code is given and settings has a list of
        /// friendly errors, the first entry whose ImageErrorCode equals the code supplies the
        /// message. For example, a matching code returns that entry's ImageErrorMessage, while no
        /// match returns GenericError.
        /// </summary>
        string HandleIdApiError(string photoStatus = null)
        {
            ShowHelp = true;

            if (photoStatus != null && _SettingsService.IdentityVerificationFriendlyPhotoErrors != null)
            {
                var model = _SettingsService.IdentityVerificationFriendlyPhotoErrors.FirstOrDefault(e => e.ImageErrorCode == photoStatus.ToString());

                if (model != null)
                {
                    return model.ImageErrorMessage;
                }
            }
            return GenericError;
        }

        /// <summary>
        /// Exceptions from the camera are logged and swallowed. Both a failed and a dismissed
        /// capture end as null, which GetPhotoAsync reports as Cancelled. The busy flag is cleared
        /// whatever the outcome.
        /// </summary>
        async Task<byte[]> GenerateImageBlob()
        {
            MediaFile mediaFile = null;

            try
            {
                mediaFile = await _crossMedia.GetMediaFileFromCamera(Concrete.Mobile.Media.MediaType.Photo).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                _Logger.Error("Error occured while attempting to obtain media for ID verification", ex);
            }
            finally
            {
                SetBusyFlag(false);
            }

            if (mediaFile != null)
            {
                // The stream is taken with its rotation adjusted for external storage before being
                // turned into bytes, so the uploaded image has the orientation that call produces.
                return mediaFile.GetStreamWithImageRotatedForExternalStorage().ToByteArray();
            }
            return null;
        }

        /// <summary>
        /// Checks the steps in order and opens only the first unfinished one. For example, with the
        /// front done but not the back, it shows the back modal and returns. Every call shown uses
        /// the default recheck.
        /// </summary>
        async Task ExecuteContinue(bool recheckVerificationStatus = true)
        {
            if (!StepOneComplete)
            {
                await ShowUploadDriverLicenseFrontStep();
                return;
            }

            if (!StepTwoComplete)
            {
                await ShowUploadDriverLicenseBackStep();
                return;
            }

            if (!StepThreeComplete)
            {
                await ShowUploadSelfieStep();
                return;
            }

            // Even with all three uploads accepted, the flow goes on only if the authentication
            // service reports the license confirmed. A false result or an error both show the
            // failure alert and stay on this page.
            if (recheckVerificationStatus)
            {
                var verificationStatus = await CheckForExistingIdentityVerificationAsync();
                if (!verificationStatus)
                {
                    ShowHelp = true;
                    await _PopupService.DisplayAlertPopup(
                        AppResources.TitleUhOh,
                        AppResources.ButtonOk,
                        AppResources.MessageIdentityVerificationUploadFailed);
                    _Logger.Log("IdentityVerification_Process_Failure");
                    return;
                }
            }

            if (!IsOnboardingInstantAccess)
            {
                _Logger.Log("IdentityVerification_Process_Success");
                // Navigation runs on the UI thread. If opening instant access returns false, the
                // page pops back instead.
                RunOnUi(async () => {
                    if (!await _NavigationService.GoToInstantAccess(DispositionId, ListingSummary, null, false, false))
                    {
                        await _NavigationService.GoBack(false);
                    }
                });
            }
            else
            {
                _Logger.Log("IdentityVerification_Process_Success_OnboardingIA");
                // In onboarding mode, the landing page is reconfigured before the root navigation
                // is swapped to the main stack, so the new root is set up before it is shown.
                RunOnUi(() => {
                    CurrentApp.ConfigureLandingPage();
                    CoreMethods.SwitchOutRootNavigation("MainNavStack", false);
                });
            }
        }

        /// <summary>
        /// Shows a confirmation popup with a call button. Only a confirming choice dials through
        /// the platform helper. The tap is logged after the popup call returns, whatever the
        /// choice.
        /// </summary>
        async Task ExecuteGetHelpCommand()
        {
            await _PopupService.DisplayConfirmationPopup(
                "800-555-0100",
                AppResources.MessageInstantAccessHavingTrouble,
                AppResources.ButtonCall,
                AppResources.ButtonCancel,
                async value =>
                {
                    if (!value)
                    {
                        return false;
                    }

                    await _platformHelpers.OpenInPhone("18005550100");

                    return true;
                });

            _Logger.Log("InstantAccess_IdentityVerification_HelpTapped");
        }
    }
}
