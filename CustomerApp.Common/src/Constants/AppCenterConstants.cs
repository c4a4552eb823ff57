/*
 * Keeps the string names of events and pages in one place, so callers pass a shared constant
 * instead of typing a literal. Every value equals the text of its own member name, either written
 * out or produced by nameof. Member names are unique, so all values are distinct. Names are
 * grouped by prefix, such as InstantAccess_, IdentityVerification_, SavedSearch_ or SavedHome_.
 * Most page names come in PageAppearing and PageDisappearing pairs.
 */
using System.Diagnostics.CodeAnalysis;

namespace CustomerApp.Common.Constants
{
    /// <summary>
    /// ExcludeFromCodeCoverage keeps this class, which has no logic, out of coverage reports.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public static class AppCenterConstants
    {
        /// <summary>
        /// In this first block each value is a literal that repeats the member name; for example,
        /// ApiException holds "ApiException". Renaming one of these members leaves its string
        /// unchanged, which is not true of the nameof entries further down.
        /// </summary>
        public const string ApiException = "ApiException";
        /// <summary>
        /// These are const, so their values are copied into every calling assembly at compile time.
        /// A changed value reaches callers only after they are rebuilt.
        /// </summary>
        public const string HomeViewModelInit = "HomeViewModelInit";
        public const string UserLoggedIn = "UserLoggedIn";
        public const string UserSignedUp = "UserSignedUp";
        public const string HomeFiltersChanged = "HomeFiltersChanged";
        public const string ListingDirectionsTapped = "ListingDirectionsTapped";
        public const string ListingImageTapped = "ListingImageTapped";
        public const string CallButtonTapped = "CallButtonTapped";
        public const string InterestedTapped = "InterestedTapped";
        public const string ReportListingIssue = "ReportListingIssue";
        public const string SimilarNearbyTapped = "SimilarNearbyTapped";
        public const string ContactOPHL = "ContactOPHL";
        public const string RequestOffer = "RequestOffer";
        public const string PhotoUploaded = "PhotoUploaded";
        public const string TakePhotoTapped = "TakePhotoTapped";
        public const string ChoosePhotoTapped = "ChoosePhotoTapped";
        public const string TakeVideoTapped = "TakeVideoTapped";
        public const string ChooseVideoTapped = "ChooseVideoTapped";
        public const string SearchBarQuery = "SearchBarQuery";

        //Instant Access
        public const string InstantAccess_ClickToOpen_HelpTapped = nameof(InstantAccess_ClickToOpen_HelpTapped);
        /// <summary>
        /// From the instant-access block onward every value is nameof its own member. Renaming a
        /// member, for instance with an IDE refactor, therefore changes the emitted string too, and
        /// anything keyed on the old text stops matching.
        /// </summary>
        public const string InstantAccess_IdentityVerification_HelpTapped = nameof(InstantAccess_IdentityVerification_HelpTapped);
        public const string InstantAccess_ClickToOpen_Success = nameof(InstantAccess_ClickToOpen_Success);
        public const string InstantAccess_ClickToOpen_Failure = nameof(InstantAccess_ClickToOpen_Failure);
        public const string InstantAccess_FeedbackSubmitted = nameof(InstantAccess_FeedbackSubmitted);
        /// <summary>
        /// Five InstantAccess_Error_ names follow. The DoorIsLocked entry adds a suffix to the
        /// UnlockDoor name, so a prefix match on InstantAccess_Error_UnlockDoor catches both
        /// values.
        /// </summary>
        public const string InstantAccess_Error_CheckAvailability = nameof(InstantAccess_Error_CheckAvailability);
        public const string InstantAccess_Error_GetShowingsKey = nameof(InstantAccess_Error_GetShowingsKey);
        public const string InstantAccess_Error_UnlockDoor = nameof(InstantAccess_Error_UnlockDoor);
        public const string InstantAccess_Error_UnlockDoor_DoorIsLocked = nameof(InstantAccess_Error_UnlockDoor_DoorIsLocked);
        public const string InstantAccess_Error_MissingListingSummary = nameof(InstantAccess_Error_MissingListingSummary);
        /// <summary>
        /// These two Tapped_ names differ only in the page named at the end: ListingViewPage or
        /// DispositionDetailsPage.
        /// </summary>
        public const string InstantAccess_Tapped_ListingViewPage = nameof(InstantAccess_Tapped_ListingViewPage);
        public const string InstantAccess_Tapped_DispositionDetailsPage = nameof(InstantAccess_Tapped_DispositionDetailsPage);
        /// <summary>
        /// UTourHomes_Success and UTourHomes_Failure are one of several Success/Failure pairs in
        /// this class. They share the stem before the last underscore.
        /// </summary>
        public const string InstantAccess_UTourHomes_Success = nameof(InstantAccess_UTourHomes_Success);
        public const string InstantAccess_UTourHomes_Failure = nameof(InstantAccess_UTourHomes_Failure);

        //Instant Access - Identification Verification
        public const string IdentityVerification_Process_Started = nameof(IdentityVerification_Process_Started);
        /// <summary>
        /// The identity-verification names cover four stages: Process, IdFront, IdBack and Selfie.
        /// Each stage has a Success and a Failure entry, and Process also has Started and a
        /// Success_OnboardingIA variant.
        /// </summary>
        public const string IdentityVerification_Process_Success = nameof(IdentityVerification_Process_Success);
        /// <summary>
        /// Success_OnboardingIA starts with the Process_Success name. A StartsWith check on
        /// IdentityVerification_Process_Success therefore matches both values, while an exact
        /// comparison tells them apart.
        /// </summary>
        public const string IdentityVerification_Process_Success_OnboardingIA = nameof(IdentityVerification_Process_Success_OnboardingIA);
        public const string IdentityVerification_Process_Failure = nameof(IdentityVerification_Process_Failure);
        public const string IdentityVerification_IdFront_Success = nameof(IdentityVerification_IdFront_Success);
        public const string IdentityVerification_IdFront_Failure = nameof(IdentityVerification_IdFront_Failure);
        public const string IdentityVerification_IdBack_Success = nameof(IdentityVerification_IdBack_Success);
        public const string IdentityVerification_IdBack_Failure = nameof(IdentityVerification_IdBack_Failure);
        public const string IdentityVerification_Selfie_Success = nameof(IdentityVerification_Selfie_Success);
        public const string IdentityVerification_Selfie_Failure = nameof(IdentityVerification_Selfie_Failure);
        /// <summary>
        /// The last two names in this group are single entries rather than Success/Failure pairs:
        /// one for the camera or its permission, one for a photo upload error.
        /// </summary>
        public const string IdentityVerification_MissingCameraOrCameraPermission = nameof(IdentityVerification_MissingCameraOrCameraPermission);
        public const string IdentityVerification_PhotoUpload_Error = nameof(IdentityVerification_PhotoUpload_Error);
        /// <summary>
        /// This Appearing/Disappearing pair sits with identity verification instead of in the long
        /// page list that starts at AccountOverviewPage.
        /// </summary>
        public const string VerifyIdentificationInfoPageAppearing = nameof(VerifyIdentificationInfoPageAppearing);
        public const string VerifyIdentificationInfoPageDisappearing = nameof(VerifyIdentificationInfoPageDisappearing);

        //Instant Access
        public const string InstantAccess_FeedbackPermanentlyDismissed = nameof(InstantAccess_FeedbackPermanentlyDismissed);

        /// <summary>
        /// This single DispositionDetails_ name sits apart from the DispositionDetailsPage pair
        /// further down. A prefix match on DispositionDetails alone catches all three values.
        /// </summary>
        public const string DispositionDetails_SimilarNearby_Failure_MissingFilters = nameof(DispositionDetails_SimilarNearby_Failure_MissingFilters);

        /// <summary>
        /// From here most pages get two names built on the same stem. Removing the Appearing or
        /// Disappearing suffix pairs them up; for example, HomePageAppearing and
        /// HomePageDisappearing both reduce to HomePage.
        /// </summary>
        public const string AccountOverviewPageAppearing = nameof(AccountOverviewPageAppearing);
        public const string AccountOverviewPageDisappearing = nameof(AccountOverviewPageDisappearing);

        public const string AccountSettingsPageAppearing = nameof(AccountSettingsPageAppearing);
        public const string AccountSettingsPageDisappearing = nameof(AccountSettingsPageDisappearing);

        public const string ActionSheetPageAppearing = nameof(ActionSheetPageAppearing);
        public const string ActionSheetPageDisappearing = nameof(ActionSheetPageDisappearing);

        public const string AddPhotosPageAppearing = nameof(AddPhotosPageAppearing);
        public const string AddPhotosPageDisappearing = nameof(AddPhotosPageDisappearing);

        public const string ConfirmEmailPageAppearing = nameof(ConfirmEmailPageAppearing);
        public const string ConfirmEmailPageDisappearing = nameof(ConfirmEmailPageDisappearing);

        public const string ConfirmPhoneNumberPageAppearing = nameof(ConfirmPhoneNumberPageAppearing);
        public const string ConfirmPhoneNumberPageDisappearing = nameof(ConfirmPhoneNumberPageDisappearing);

        public const string ConnectWithUsPageAppearing = nameof(ConnectWithUsPageAppearing);
        public const string ConnectWithUsPageDisappearing = nameof(ConnectWithUsPageDisappearing);

        public const string DispositionDetailsPageAppearing = nameof(DispositionDetailsPageAppearing);
        public const string DispositionDetailsPageDisappearing = nameof(DispositionDetailsPageDisappearing);

        public const string EmailConfirmedPageAppearing = nameof(EmailConfirmedPageAppearing);
        public const string EmailConfirmedPageDisappearing = nameof(EmailConfirmedPageDisappearing);

        public const string FavoriteListingsPageAppearing = nameof(FavoriteListingsPageAppearing);
        public const string FavoriteListingsPageDisappearing = nameof(FavoriteListingsPageDisappearing);

        public const string FilterPageAppearing = nameof(FilterPageAppearing);
        public const string FilterPageDisappearing = nameof(FilterPageDisappearing);

        public const string ForgotPasswordPageAppearing = nameof(ForgotPasswordPageAppearing);
        public const string ForgotPasswordPageDisappearing = nameof(ForgotPasswordPageDisappearing);

        public const string FullScreenImageCarouselPageAppearing = nameof(FullScreenImageCarouselPageAppearing);
        public const string FullScreenImageCarouselPageDisappearing = nameof(FullScreenImageCarouselPageDisappearing);

        public const string HomePageAppearing = nameof(HomePageAppearing);
        public const string HomePageDisappearing = nameof(HomePageDisappearing);

        public const string HousingMarketPageAppearing = nameof(HousingMarketPageAppearing);
        public const string HousingMarketPageDisappearing = nameof(HousingMarketPageDisappearing);

        public const string InstantAccessPageAppearing = nameof(InstantAccessPageAppearing);
        public const string InstantAccessPageDisappearing = nameof(InstantAccessPageDisappearing);

        public const string InterestedListingsPageAppearing = nameof(InterestedListingsPageAppearing);
        public const string InterestedListingsPageDisappearing = nameof(InterestedListingsPageDisappearing);

        /// <summary>
        /// InterestedPage and InterestedListingsPage are separate stems. A prefix match on
        /// InterestedPage does not catch InterestedListingsPageAppearing, but one on Interested
        /// catches all four values.
        /// </summary>
        public const string InterestedPageAppearing = nameof(InterestedPageAppearing);
        public const string InterestedPageDisappearing = nameof(InterestedPageDisappearing);

        public const string LazyLoadedContentPageAppearing = nameof(LazyLoadedContentPageAppearing);
        public const string LazyLoadedContentPageDisappearing = nameof(LazyLoadedContentPageDisappearing);

        public const string ListingsPageAppearing = nameof(ListingsPageAppearing);
        public const string ListingsPageDisappearing = nameof(ListingsPageDisappearing);

        public const string LoginPageAppearing = nameof(LoginPageAppearing);
        /// <summary>
        /// nameof copies the identifier, so the value is exactly LoginPageDisppearing. It does not
        /// end in Disappearing, so a suffix match on that word misses it.
        /// </summary>
        public const string LoginPageDisppearing = nameof(LoginPageDisppearing);

        public const string MorePageAppearing = nameof(MorePageAppearing);
        public const string MorePageDisappearing = nameof(MorePageDisappearing);

        public const string OfferRequestDetailsPageAppearing = nameof(OfferRequestDetailsPageAppearing);
        public const string OfferRequestDetailsPageDisappearing = nameof(OfferRequestDetailsPageDisappearing);

        public const string OfferRequestListPageAppearing = nameof(OfferRequestListPageAppearing);
        public const string OfferRequestListPageDisappearing = nameof(OfferRequestListPageDisappearing);

        public const string OnboardingPageAppearing = nameof(OnboardingPageAppearing);
        public const string OnboardingPageDisappearing = nameof(OnboardingPageDisappearing);

        public const string PhotoUploadPageAppearing = nameof(PhotoUploadPageAppearing);
        public const string PhotoUploadPageDisappearing = nameof(PhotoUploadPageDisappearing);

        public const string ProfileSettingsPageAppearing = nameof(ProfileSettingsPageAppearing);
        public const string ProfileSettingsPageDisappearing = nameof(ProfileSettingsPageDisappearing);

        public const string ResetPasswordPageAppearing = nameof(ResetPasswordPageAppearing);
        public const string ResetPasswordPageDisappearing = nameof(ResetPasswordPageDisappearing);

        public const string SearchPageAppearing = nameof(SearchPageAppearing);
        public const string SearchPageDisappearing = nameof(SearchPageDisappearing);

        public const string SignupPageAppearing = nameof(SignupPageAppearing);
        public const string SignupPageDisappearing = nameof(SignupPageDisappearing);

        public const string UpdateOrChangePasswordPageAppearing = nameof(UpdateOrChangePasswordPageAppearing);
        public const string UpdateOrChangePasswordPageDisappearing = nameof(UpdateOrChangePasswordPageDisappearing);

        public const string UserSafetyModalPageAppearing = nameof(UserSafetyModalPageAppearing);
        public const string UserSafetyModalPageDisappearing = nameof(UserSafetyModalPageDisappearing);

        public const string VerifyIdentificationPageAppearing = nameof(VerifyIdentificationPageAppearing);

        public const string FeedbackNotificationModalPageAppearing = nameof(FeedbackNotificationModalPageAppearing);
        public const string FeedbackNotificationModalPageDisappearing = nameof(FeedbackNotificationModalPageDisappearing);

        /// <summary>
        /// Price, square footage, lot size and year built each have a Min and a Max name, matching
        /// by name the minimum and maximum query parameters of the nearby-listings call. Bathrooms
        /// and bedrooms each have one Changed name instead.
        /// </summary>
        public const string ChangeMaxPrice = nameof(ChangeMaxPrice);
        public const string ChangeMinPrice = nameof(ChangeMinPrice);
        public const string ChangeMaxSqFt = nameof(ChangeMaxSqFt);
        public const string ChangeMinSqFt = nameof(ChangeMinSqFt);
        public const string BathroomsChanged = nameof(BathroomsChanged);
        public const string BedroomsChanged = nameof(BedroomsChanged);
        public const string ChangeMinLotSize = nameof(ChangeMinLotSize);
        public const string ChangeMaxLotSize = nameof(ChangeMaxLotSize);
        public const string ChangeMinYearBuilt = nameof(ChangeMinYearBuilt);
        public const string ChangeMaxYearBuilt = nameof(ChangeMaxYearBuilt);
        /// <summary>
        /// ChangedPropertyType is the general name. The six _Include entries that follow match, by
        /// name, the six property-type code lists in AppConstants: SfdHome, MultiFamily, Townhome,
        /// Condo, Apartment and ManufacturedHome.
        /// </summary>
        public const string ChangedPropertyType = nameof(ChangedPropertyType);
        public const string ChangedPropertyType_IncludeSfdHomes = nameof(ChangedPropertyType_IncludeSfdHomes);
        /// <summary>
        /// The value is exactly ChangedPropertyType_IncludeMulitFamilyHomes, letter for letter,
        /// because nameof copies the identifier. A consumer matching on text must use that
        /// spelling.
        /// </summary>
        public const string ChangedPropertyType_IncludeMulitFamilyHomes = nameof(ChangedPropertyType_IncludeMulitFamilyHomes);
        public const string ChangedPropertyType_IncludeTownhomes = nameof(ChangedPropertyType_IncludeTownhomes);
        public const string ChangedPropertyType_IncludeCondos = nameof(ChangedPropertyType_IncludeCondos);
        public const string ChangedPropertyType_IncludeApartments = nameof(ChangedPropertyType_IncludeApartments);
        public const string ChangedPropertyType_IncludeManufacturedHomes = nameof(ChangedPropertyType_IncludeManufacturedHomes);

        /// <summary>
        /// AddFavorite and RemoveFavorite are a standalone pair. The SavedHome_ group at the end
        /// has its own add and remove names with a different prefix.
        /// </summary>
        public const string AddFavorite = nameof(AddFavorite);
        public const string RemoveFavorite = nameof(RemoveFavorite);

        //Showings history
        public const string AddShowing = nameof(AddShowing);
        /// <summary>
        /// The showings-history names cover three actions on a showing (add, status update and
        /// feedback), followed by two page names.
        /// </summary>
        public const string UpdateShowingStatus = nameof(UpdateShowingStatus);
        public const string AddShowingFeedback = nameof(AddShowingFeedback);

        public const string ShowingsHistoryPageVisited = nameof(ShowingsHistoryPageVisited);
        public const string ShowingsHistoryPageShowingTapped = nameof(ShowingsHistoryPageShowingTapped);

        /// <summary>
        /// Five location names: two for the answer to a precheck, one for a provided location, and
        /// two for picking a market instead.
        /// </summary>
        public const string UserLocationPrecheckAllowed = nameof(UserLocationPrecheckAllowed);
        public const string UserLocationPrecheckDenied = nameof(UserLocationPrecheckDenied);
        public const string UserLocationProvided = nameof(UserLocationProvided);
        public const string UserDeniesLocationChoosesMarket = nameof(UserDeniesLocationChoosesMarket);
        public const string UserChoosesMarketInAnotherCity = nameof(UserChoosesMarketInAnotherCity);

        public const string AddViewedListing = nameof(AddViewedListing);
        public const string GetListingByIdFailed = nameof(GetListingByIdFailed);

        /// <summary>
        /// GetListingByIdFailed_Gone extends GetListingByIdFailed, so a prefix match on the shorter
        /// name catches both. GetListingById_OffMarket_Status has a different prefix and is not
        /// caught.
        /// </summary>
        public const string GetListingByIdFailed_Gone = nameof(GetListingByIdFailed_Gone);
        public const string GetListingById_OffMarket_Status = nameof(GetListingById_OffMarket_Status);

        /// <summary>
        /// A Success/Failure pair for the interest form. UserSubmittedInterestRequest, further
        /// down, is a separate name.
        /// </summary>
        public const string UserInterestFormSuccess = nameof(UserInterestFormSuccess);
        public const string UserInterestFormFailure = nameof(UserInterestFormFailure);

        /// <summary>
        /// The agent names follow the modal page pair pattern. The attempt name below also carries
        /// the InstantAccess_ prefix, so prefix matching groups it with the earlier instant-access
        /// block.
        /// </summary>
        public const string AgentInstantAccessModalPageAppearing = nameof(AgentInstantAccessModalPageAppearing);
        public const string AgentInstantAccessModalPageDisappearing = nameof(AgentInstantAccessModalPageDisappearing);
        public const string InstantAccess_AgentAccessAttempt = nameof(InstantAccess_AgentAccessAttempt);

        //SFDI
        public const string UserSubmittedInterestRequest = nameof(UserSubmittedInterestRequest);

        //Listing Share
        public const string GeneratedListingShare = nameof(GeneratedListingShare);
        /// <summary>
        /// The listing-share names cover generating a share, consuming one and a failure.
        /// </summary>
        public const string ConsumedListingShare = nameof(ConsumedListingShare);
        public const string ListingShareFailed = nameof(ListingShareFailed);

        //Geolocation Permissions
        public const string GeolocationPermission_Granted = nameof(GeolocationPermission_Granted);
        /// <summary>
        /// The three geolocation names split permission results into Granted, Denied and a
        /// catch-all Other.
        /// </summary>
        public const string GeolocationPermission_Denied = nameof(GeolocationPermission_Denied);
        public const string GeolocationPermission_Other = nameof(GeolocationPermission_Other);

        //Account Deletion
        public const string AccountDeletionProcessingRequest = nameof(AccountDeletionProcessingRequest);
        /// <summary>
        /// Two account-deletion names: one for processing a request, one for a created request.
        /// </summary>
        public const string AccountDeletionCreatedRequest = nameof(AccountDeletionCreatedRequest);

        //Saved Searches
        public const string SavedSearch_Added = nameof(SavedSearch_Added);
        /// <summary>
        /// Saved-search names: Added, Deleted and Updated, plus one for choosing edit and one for
        /// loading into listings.
        /// </summary>
        public const string SavedSearch_Deleted = nameof(SavedSearch_Deleted);
        public const string SavedSearch_Updated = nameof(SavedSearch_Updated);
        public const string SavedSearch_Edit_Selected = nameof(SavedSearch_Edit_Selected);
        public const string SavedSearch_LoadingInListings = nameof(SavedSearch_LoadingInListings);

        //Saved Home
        public const string SavedHome_Add_Selected = nameof(SavedHome_Add_Selected);
        /// <summary>
        /// Saved-home names: Add and Remove selections, an update, and four tag entries. UserTag
        /// has Saved, SaveFailure and Deleted, while DefaultTag has only Removed.
        /// </summary>
        public const string SavedHome_Remove_Selected = nameof(SavedHome_Remove_Selected);
        public const string SavedHome_Updated = nameof(SavedHome_Updated);
        public const string SavedHome_UserTag_Saved = nameof(SavedHome_UserTag_Saved);
        public const string SavedHome_UserTag_SaveFailure = nameof(SavedHome_UserTag_SaveFailure);
        public const string SavedHome_DefaultTag_Removed = nameof(SavedHome_DefaultTag_Removed);
        public const string SavedHome_UserTag_Deleted = nameof(SavedHome_UserTag_Deleted);
    }
}
