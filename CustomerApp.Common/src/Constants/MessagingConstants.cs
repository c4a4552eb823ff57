/*
 * Holds the shared string constants for in-app messaging. These include message keys that
 * publishers and subscribers must agree on, button captions, toast message types and their icons,
 * validation texts, popup titles and bodies, and section labels. Each value is a compile-time
 * constant, so any change reaches every caller that uses the name. Changing a key's text without
 * changing it on both the sending and receiving side would stop delivery, because both sides match
 * on the exact string.
 */
using System.Diagnostics.CodeAnalysis;

namespace CustomerApp.Common.Constants
{
    [ExcludeFromCodeCoverage]
    public static class MessagingConstants
    {
        /// <summary>
        /// nameof yields the identifier itself, so this value is "TermsScrolledToBottom". Renaming
        /// a key here therefore also changes the string that subscribers match on.
        /// </summary>
        public const string TermsScrolledToBottom = nameof(TermsScrolledToBottom);
        public const string FiltersChanged = nameof(FiltersChanged);
        public const string ShowToastMessage = nameof(ShowToastMessage);
        public const string FavoritesUpdated = nameof(FavoritesUpdated);
        public const string ShowingsUpdated = nameof(ShowingsUpdated);
        public const string ViewedListingsUpdated = nameof(ViewedListingsUpdated);
        public const string RenewalRequestsUpdated = nameof(RenewalRequestsUpdated);
        public const string OnboardingMarketSelected = nameof(OnboardingMarketSelected);
        public const string ShowInstabug = nameof(ShowInstabug);
        public const string ReportAnIssue = nameof(ReportAnIssue);
        public const string SuggestImprovement = nameof(SuggestImprovement);
        public const string OnboardingMoveNext = nameof(OnboardingMoveNext);
        public const string OnboardingMoveTo = nameof(OnboardingMoveTo);
        public const string MarketHasChanged = nameof(MarketHasChanged);
        public const string InitialCameraUpdate = nameof(InitialCameraUpdate);
        public const string OfferRequestDetailsHasChanged = nameof(OfferRequestDetailsHasChanged);
        public const string VerifyIdentityInfoMoveTo = nameof(VerifyIdentityInfoMoveTo);
        public const string ConfigureLandingPage = nameof(ConfigureLandingPage);
        public const string InterestedListingsUpdated = nameof(InterestedListingsUpdated);
        public const string UserHasLoggedIn = nameof(UserHasLoggedIn);
        public const string UserHasLoggedOut = nameof(UserHasLoggedOut);
        public const string LoadSavedSearchInListings = nameof(LoadSavedSearchInListings);
        /// <summary>
        /// The button captions start here. Unlike the keys above, these are literal display texts,
        /// so renaming a constant leaves its shown text unchanged.
        /// </summary>
        public const string OkButtonText = "Ok";
        public const string SaveButtonText = "Save";
        public const string SubmitButtonText = "Submit";
        public const string CancelButtonText = "Cancel";
        public const string DismissButtonText = "Dismiss";
        public const string YesButtonText = "Yes";
        public const string NoButtonText = "No";
        public const string DeleteButtonText = "Delete";
        public const string VerifyPhoneText = "Verify Phone";
        public const string NotNowText = "Not Now";
        public const string CallButtonText = "Call";
        public const string CallNowButtonText = "Call Now";
        public const string EmailButtonText = "Email";
        /// <summary>
        /// These four type names are the values a toast takes.
        /// IPopupService.DisplayToastNotification defaults its type to MessageType_Info, so a toast
        /// with no type is shown as "info".
        /// </summary>
        public const string MessageType_Success = "success";
        public const string MessageType_Warning = "warning";
        public const string MessageType_Error = "error";
        public const string MessageType_Info = "info";
        /// <summary>
        /// The validation texts that follow are shown to the user as they are written. Editing a
        /// string changes the wording in the app without changing any logic.
        /// </summary>
        public const string ValidationMessage_Login_UserNameAndPasswordRequired = "A username and password is required";
        public const string ValidationMessage_Login_Unsuccessful = "Could not sign in, please try again.";
        public const string ValidationMessage_FirstName_Missing = "Please enter a First Name";
        public const string ValidationMessage_LastName_Missing = "Please enter a Last Name";
        public const string ValidationMessage_PhoneNumber_Missing = "Please enter a phone number";
        public const string ValidationMessage_PhoneNumber_Invalid = "Please enter a valid phone number";
        public const string ValidationMessage_Email_Missing = "Please enter an email address";
        public const string ValidationMessage_Email_Invalid = "Please enter a valid email address";
        public const string ValidationMessage_Password_Missing = "Please enter a password";
        /// <summary>
        /// This only describes the password rule to the user. Nothing here enforces the length or
        /// character classes it lists.
        /// </summary>
        public const string ValidationMessage_Password_Invalid = "Your password is invalid.  Please ensure your password: is atleast 6 characters, has a lowercase and uppercase letter, a number and a special character";
        /// <summary>
        /// The Titles_ entries are popup headings, and the Messages_ and Message_ entries supply
        /// their bodies. For example, Titles_SkipVerifyPhone is paired in name with
        /// Messages_SkipVerifyPhone.
        /// </summary>
        public const string Titles_ValidationIssue = "Validation Issue";
        public const string Titles_SignupIssue = "Signup Issue";
        public const string Titles_VerifyPhone = "Verify Phone";
        public const string Titles_AuthenticationError = "Authentication Error";
        public const string Titles_SkipVerifyPhone = "Are you sure?";
        public const string Titles_UhOh = "Uh Oh";
        public const string Titles_Oops = "Oops!";
        public const string Titles_Success = "Success";
        public const string Messages_VerifyPhone = "In order to use all functionality in the app, we will need to verify your phone number.  Do you wish to verify now?";
        public const string Messages_SkipVerifyPhone = "In order to use all functionality in the app, we will need to verify your phone number.  Are you sure you want to skip this step?";
        public const string Messages_UnableToShareMissingData = "We are unable to share this listing.";
        public const string Message_InstantAccessIssue_NotLoggedIn = "This feature requires an account. Login or signup now to gain access";
        public const string Message_SignupError_Default = "There was a problem signing up, please try again.";
        public const string Message_NoInterestedHomes = "You have not submitted any interest cards yet.";
        /// <summary>
        /// There is one icon name per MessageType_ value, matched by the suffix. For example,
        /// MessageType_Warning goes with ToastIcon_Warning, so a new message type needs a new icon
        /// entry as well.
        /// </summary>
        public const string ToastIcon_Success = "fas-check-circle";
        public const string ToastIcon_Warning = "fas-exclamation-triangle";
        public const string ToastIcon_Error = "fas-exclamation-circle";
        public const string ToastIcon_Info = "fas-info-circle";
        public const string InvalidFirstOrLastName = "Invalid First or Last Name";
        public const string InvalidPhoneNumber = "Invalid Phone Number";
        public const string InvalidEmailAddress = "Invalid Email Address";
        public const string MessageReceived = "Message Received";
        public const string PleaseAllowTimeForContact = "We have received your request.  Please allow 24-48 hours for someone to contact you.";
        public const string AlreadySubmittedContactRequest = "It looks like you have already submitted an interest card for this property!";
        public const string AnErrorHasOccure = "An Error Has Occured";
        public const string SomethingHasGoneWrongProcessingYourRequest = "Something has gone wrong in processing your request.  Please try and submit your request again or try again later.";
        /// <summary>
        /// These labels caption the sections of the user's personal area, covering viewed homes,
        /// interest cards and offer requests.
        /// </summary>
        public const string MyLanvilioItem_RecentlyVisitedHomes = "Recently visited homes";
        public const string MyLanvilioItem_InterestedHomes = "Homes you're interested in";
        public const string MyLanvilioItem_Requests = "Requested purchase offers";
        /// <summary>
        /// This key and the two after it are plain sentences rather than nameof values, and
        /// publishers and subscribers must use the same exact text.
        /// </summary>
        public const string ResetButtonsOn_OnBoardingPage = "Reset Buttons on OnboardingPage";
        public const string AccountOverviewLoginSignupPageReload = "Reload items on Account Overview Page";
        public const string SavedSearchesUpdated = "Saved Searches Updated";
    }
}
