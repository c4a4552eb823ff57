/*
 * Defines one static class of string constants, each an automation identifier for a page or for a
 * control on a page. The constants are grouped by page through comments, and two pages also use an
 * AutomationGroup attribute. Nearly every value comes from nameof, so it equals the constant's own
 * identifier: nameof(LoginButton) compiles to "LoginButton". Because the members are const, their
 * values are fixed at compile time and copied into every assembly that reads them, so changing a
 * value means rebuilding those assemblies too. The class holds no state and has no methods, so
 * callers need not respect any call order, and ExcludeFromCodeCoverage keeps coverage tools from
 * counting it.
 */
using System.Diagnostics.CodeAnalysis;
using CustomerApp.Common.Attributes;

namespace CustomerApp.Common.Constants
{
    /// <summary>
    /// For all page land UI. Constants should be in the form < PageName >< ControlName>, so the constants from one page
    /// are grouped together in vs code intellisense
    /// </summary>
    [ExcludeFromCodeCoverage]
    public static class AutomationIdConstants
    {
        //Login
        public const string LoginPage = nameof(LoginPage);
        /// <summary>
        /// nameof takes only the simple name, so this value is "UsernameEntry", with no class or
        /// namespace in front. Code holding just the string can compare it with the constant
        /// without knowing about AutomationIdConstants.
        /// </summary>
        public const string UsernameEntry = nameof(UsernameEntry);
        /// <summary>
        /// Each nameof value follows its identifier. Renaming PasswordEntry with a refactoring tool
        /// changes the string to the new name, so any text that spells out "PasswordEntry" instead
        /// of referencing the constant would no longer match.
        /// </summary>
        public const string PasswordEntry = nameof(PasswordEntry);
        /// <summary>
        /// Apart from LoginPageSignupButton, the Login controls carry no LoginPage prefix. In an
        /// alphabetical completion list, RememberMeCheckBox therefore sorts among the R entries
        /// rather than next to LoginPage.
        /// </summary>
        public const string RememberMeCheckBox = nameof(RememberMeCheckBox);
        public const string LoginButton = nameof(LoginButton);
        /// <summary>
        /// ForgotPassword names a control on the login page, while ForgotPasswordPage further down
        /// names the page itself. The two values differ only by the trailing "Page".
        /// </summary>
        public const string ForgotPassword = nameof(ForgotPassword);
        /// <summary>
        /// The LoginPage prefix keeps "LoginPageSignupButton" distinct from SignupButton in the
        /// Signup group, and from SignupPageLoginButton, which points the other way.
        /// </summary>
        public const string LoginPageSignupButton = nameof(LoginPageSignupButton);

        //Signup
        public const string SignupPage = nameof(SignupPage);
        /// <summary>
        /// FirstName, LastName, PhoneNumber and EmailAddress have no prefix, so their values are
        /// the bare words. Other forms that ask for the same data use prefixed variants such as
        /// InterestedPageFirstName and UpdateProfilePageFirstNameEntry.
        /// </summary>
        public const string FirstName = nameof(FirstName);
        public const string LastName = nameof(LastName);
        public const string PhoneNumber = nameof(PhoneNumber);
        public const string EmailAddress = nameof(EmailAddress);
        public const string SignupPassword = nameof(SignupPassword);
        /// <summary>
        /// AgentSwitch and AgentId are paired by name. The Profile Settings and Update Profile
        /// groups repeat the pair as IsAgentCheckbox and AgentIdEntry under their own prefixes, so
        /// the three forms never share a value.
        /// </summary>
        public const string AgentSwitch = nameof(AgentSwitch);
        public const string AgentId = nameof(AgentId);
        /// <summary>
        /// The Signup prefix separates this constant from RememberMeCheckBox in the Login group. C#
        /// rejects two members of one class with the same name, and with nameof the same name would
        /// also mean the same value.
        /// </summary>
        public const string SignupRememberMeCheckBox = nameof(SignupRememberMeCheckBox);
        public const string SignupButton = nameof(SignupButton);
        public const string SignupPageLoginButton = nameof(SignupPageLoginButton);
        /// <summary>
        /// PrivacyPolicy_Label and TermsOfUse_Label are the only names in the class with an
        /// underscore, and nameof keeps it. The value is "PrivacyPolicy_Label", so any lookup by
        /// text must include the underscore.
        /// </summary>
        public const string PrivacyPolicy_Label = nameof(PrivacyPolicy_Label);
        public const string TermsOfUse_Label = nameof(TermsOfUse_Label);

        //Forgot Password
        public const string ForgotPasswordPage = nameof(ForgotPasswordPage);
        /// <summary>
        /// Every Forgot Password constant starts with ForgotPassword, so the page and its two
        /// controls sort as one run. The order is ForgotPasswordEmailAddress,
        /// ForgotPasswordNextButton, ForgotPasswordPage, with the login page's ForgotPassword just
        /// ahead of them.
        /// </summary>
        public const string ForgotPasswordEmailAddress = nameof(ForgotPasswordEmailAddress);
        public const string ForgotPasswordNextButton = nameof(ForgotPasswordNextButton);

        //Reset Password
        public const string ResetPasswordPage = nameof(ResetPasswordPage);
        /// <summary>
        /// The ResetPasswordPage prefix keeps this value apart from PasswordEntry on the login page
        /// and NewPasswordEntry below. UpdatePasswordButton, which follows, has no such prefix and
        /// sorts among the U entries.
        /// </summary>
        public const string ResetPasswordPagePasswordEntry = nameof(ResetPasswordPagePasswordEntry);
        public const string UpdatePasswordButton = nameof(UpdatePasswordButton);
        /// <summary>
        /// Within the two password-changing groups, this is the only cancel constant. The popups
        /// near the end of the class define their own CancelButton constants, each prefixed with
        /// its page name.
        /// </summary>
        public const string ResetPasswordPageCancelButton = nameof(ResetPasswordPageCancelButton);

        /// <summary>
        /// This page constant opens a run in which ChangePasswordLabel, CurrentPasswordEntry and
        /// NewPasswordEntry are unprefixed. The update button repeats the full page name, giving
        /// the 38-character value "UpdateOrChangePasswordPageUpdateButton".
        /// </summary>
        public const string UpdateOrChangePasswordPage = nameof(UpdateOrChangePasswordPage);
        public const string ChangePasswordLabel = nameof(ChangePasswordLabel);
        public const string CurrentPasswordEntry = nameof(CurrentPasswordEntry);
        /// <summary>
        /// The Profile Settings group below has parallel names, such as
        /// ProfileSettingsPageCurrentPasswordEntry and ProfileSettingsPageNewPasswordEntry. Their
        /// values carry the page prefix, so they never equal these two.
        /// </summary>
        public const string NewPasswordEntry = nameof(NewPasswordEntry);
        public const string UpdateOrChangePasswordPageUpdateButton = nameof(UpdateOrChangePasswordPageUpdateButton);

        /// <summary>
        /// All Confirm Phone Number constants share the ConfirmPhoneNumber stem, so the page and
        /// its seven controls sort together. Alphabetically, the page constant lands after
        /// ConfirmPhoneNumberLabel and before ConfirmPhoneNumberResendCodeButton.
        /// </summary>
        public const string ConfirmPhoneNumberPage = nameof(ConfirmPhoneNumberPage);
        public const string ConfirmPhoneNumberLabel = nameof(ConfirmPhoneNumberLabel);
        public const string ConfirmPhoneNumberTextBlurb = nameof(ConfirmPhoneNumberTextBlurb);
        /// <summary>
        /// ConfirmPhoneNumberSkip ends without a control-type word, unlike the Button constants
        /// beside it. Its value is still exactly the identifier.
        /// </summary>
        public const string ConfirmPhoneNumberSkip = nameof(ConfirmPhoneNumberSkip);
        public const string ConfirmPhoneNumberCodeLabel = nameof(ConfirmPhoneNumberCodeLabel);
        /// <summary>
        /// The code label and the code entry differ only in their last word, Label or Entry. The
        /// same Label/Entry pairing recurs throughout the profile groups.
        /// </summary>
        public const string ConfirmPhoneNumberCodeEntry = nameof(ConfirmPhoneNumberCodeEntry);
        public const string ConfirmPhoneNumberSubmitCodeButton = nameof(ConfirmPhoneNumberSubmitCodeButton);
        public const string ConfirmPhoneNumberResendCodeButton = nameof(ConfirmPhoneNumberResendCodeButton);

        /// <summary>
        /// The Verify Email Address group uses two stems. Most members use VerifyEmailAddressPage,
        /// but the NotYourEmail and CantFindEmail buttons use VerifyEmailAddress without Page, so
        /// those two buttons sort ahead of every ...Page entry.
        /// </summary>
        public const string VerifyEmailAddressPage = nameof(VerifyEmailAddressPage);
        public const string VerifyEmailAddressPageDoneButton = nameof(VerifyEmailAddressPageDoneButton);
        public const string VerifyEmailAddressPageVerifyLabel = nameof(VerifyEmailAddressPageVerifyLabel);
        public const string VerifyEmailAddressPageInfoBlurb = nameof(VerifyEmailAddressPageInfoBlurb);
        public const string VerifyEmailAddressPageEmailSentBlurbLabel = nameof(VerifyEmailAddressPageEmailSentBlurbLabel);
        public const string VerifyEmailAddressPageUserEmailAddressLabel = nameof(VerifyEmailAddressPageUserEmailAddressLabel);
        /// <summary>
        /// VerifyEmailAddressPageNotYourEmailLabel and VerifyEmailAddressNotYourEmailButton share a
        /// subject. Their values differ by the "Page" segment and by the suffix, so each is a
        /// separate string.
        /// </summary>
        public const string VerifyEmailAddressPageNotYourEmailLabel = nameof(VerifyEmailAddressPageNotYourEmailLabel);
        public const string VerifyEmailAddressPageCantFindMessageLabel = nameof(VerifyEmailAddressPageCantFindMessageLabel);
        public const string VerifyEmailAddressNotYourEmailButton = nameof(VerifyEmailAddressNotYourEmailButton);
        public const string VerifyEmailAddressCantFindEmailButton = nameof(VerifyEmailAddressCantFindEmailButton);

        //Profile Settings
        public const string ProfileSettingsPage = nameof(ProfileSettingsPage);

        //Update Name
        public const string ProfileSettingsPageUpdateProfileLabel = nameof(ProfileSettingsPageUpdateProfileLabel);
        /// <summary>
        /// The Update Name constants carry the full ProfileSettingsPage prefix. Label/Entry pairs
        /// such as ProfileSettingsPageEmailLabel and ProfileSettingsPageEmailEntry therefore sort
        /// next to each other.
        /// </summary>
        public const string ProfileSettingsPageEmailLabel = nameof(ProfileSettingsPageEmailLabel);
        public const string ProfileSettingsPageEmailEntry = nameof(ProfileSettingsPageEmailEntry);
        /// <summary>
        /// First and last name have separate entry constants but share one label constant,
        /// ProfileSettingsPageNameLabel. The Update Profile popup defines only the entries for
        /// them.
        /// </summary>
        public const string ProfileSettingsPageNameLabel = nameof(ProfileSettingsPageNameLabel);
        public const string ProfileSettingsPageFirstNameEntry = nameof(ProfileSettingsPageFirstNameEntry);
        public const string ProfileSettingsPageLastNameEntry = nameof(ProfileSettingsPageLastNameEntry);
        public const string ProfileSettingsPagePhoneNumberLabel = nameof(ProfileSettingsPagePhoneNumberLabel);
        public const string ProfileSettingsPagePhoneNumberEntry = nameof(ProfileSettingsPagePhoneNumberEntry);
        public const string ProfileSettingsPageIsAgentLabel = nameof(ProfileSettingsPageIsAgentLabel);
        /// <summary>
        /// Checkbox is spelled with a lower-case b here and in the Update Profile and two modal
        /// groups, but as CheckBox in the Login, Signup and Filter Listing groups. nameof keeps the
        /// case, so a case-sensitive text match must use the exact spelling.
        /// </summary>
        public const string ProfileSettingsPageIsAgentCheckbox = nameof(ProfileSettingsPageIsAgentCheckbox);
        public const string ProfileSettingsPageAgentIdLabel = nameof(ProfileSettingsPageAgentIdLabel);
        public const string ProfileSettingsPageAgentIdEntry = nameof(ProfileSettingsPageAgentIdEntry);
        /// <summary>
        /// This page has two save constants, SaveProfileButton here and SavePasswordButton in the
        /// Update Password block. Their suffixes keep the two values apart.
        /// </summary>
        public const string ProfileSettingsPageSaveProfileButton = nameof(ProfileSettingsPageSaveProfileButton);

        //Update Password
        public const string ProfileSettingsPageUpdatePasswordButton = nameof(ProfileSettingsPageUpdatePasswordButton);
        public const string ProfileSettingsPageChangePasswordLabel = nameof(ProfileSettingsPageChangePasswordLabel);
        public const string ProfileSettingsPageCurrentPasswordLabel = nameof(ProfileSettingsPageCurrentPasswordLabel);
        /// <summary>
        /// Current and new password each come as a Label/Entry pair. Within a pair the values
        /// differ only in the final Label or Entry.
        /// </summary>
        public const string ProfileSettingsPageCurrentPasswordEntry = nameof(ProfileSettingsPageCurrentPasswordEntry);
        public const string ProfileSettingsPageNewPasswordLabel = nameof(ProfileSettingsPageNewPasswordLabel);
        public const string ProfileSettingsPageNewPasswordEntry = nameof(ProfileSettingsPageNewPasswordEntry);
        public const string ProfileSettingsPageSavePasswordButton = nameof(ProfileSettingsPageSavePasswordButton);

        //Update Profile Popup
        public const string UpdateProfilePage = nameof(UpdateProfilePage);
        /// <summary>
        /// The Update Profile popup mirrors the Profile Settings names under its own prefix, with
        /// SaveButton in place of SaveProfileButton. For example, ProfileSettingsPageEmailEntry
        /// corresponds to UpdateProfilePageEmailEntry.
        /// </summary>
        public const string UpdateProfilePageLabel = nameof(UpdateProfilePageLabel);
        public const string UpdateProfilePageEmailEntry = nameof(UpdateProfilePageEmailEntry);
        public const string UpdateProfilePageFirstNameEntry = nameof(UpdateProfilePageFirstNameEntry);
        public const string UpdateProfilePageLastNameEntry = nameof(UpdateProfilePageLastNameEntry);
        public const string UpdateProfilePagePhoneNumberEntry = nameof(UpdateProfilePagePhoneNumberEntry);
        /// <summary>
        /// The popup spells Checkbox with a lower-case b, as ProfileSettingsPageIsAgentCheckbox
        /// does, so the two pages' agent checkboxes differ only in their prefix.
        /// </summary>
        public const string UpdateProfilePageIsAgentCheckbox = nameof(UpdateProfilePageIsAgentCheckbox);
        public const string UpdateProfilePageAgentIdEntry = nameof(UpdateProfilePageAgentIdEntry);
        public const string UpdateProfilePageSaveButton = nameof(UpdateProfilePageSaveButton);

        //Feedback
        public const string FeedbackPage = nameof(FeedbackPage);

        /// <summary>
        /// FeedbackNotificationModalPage further down is a separate page whose names also begin
        /// with Feedback. Because "FeedbackN" sorts before "FeedbackP", its constants sort just
        /// ahead of this group's.
        /// </summary>
        public const string FeedbackPageEmailEntry = nameof(FeedbackPageEmailEntry);
        public const string FeedbackPageAddressEntry = nameof(FeedbackPageAddressEntry);
        public const string FeedbackPageMessageEditor = nameof(FeedbackPageMessageEditor);
        /// <summary>
        /// The Feedback form has three input constants and one submit constant. Like most constants
        /// in the class, each value is the page prefix followed by the control name.
        /// </summary>
        public const string FeedbackPageSubmitButton = nameof(FeedbackPageSubmitButton);

        /// <summary>
        /// MorePage stands alone between the Feedback and Terms groups, with the value "MorePage".
        /// No control constant in the class uses it as a prefix.
        /// </summary>
        public const string MorePage = nameof(MorePage);

        // Terms and Conditions
        public const string TermsAndConditionsPage = nameof(TermsAndConditionsPage);

        /// <summary>
        /// Each Terms and Conditions control carries the full page prefix, so
        /// "TermsAndConditionsPageUpdateTerms" stays distinct from the onboarding constant with the
        /// same ending.
        /// </summary>
        public const string TermsAndConditionsPageUpdateTerms = nameof(TermsAndConditionsPageUpdateTerms);
        public const string TermsAndConditionsPageTermsBlurb = nameof(TermsAndConditionsPageTermsBlurb);
        public const string TermsAndConditionsPageIAgreeButton = nameof(TermsAndConditionsPageIAgreeButton);

        // Onboarding 
        public const string OnboardingPage = nameof(OnboardingPage);
        /// <summary>
        /// Every onboarding constant repeats the full OnboardingPage prefix.
        /// nameof(OnboardingPageWelcome) yields "OnboardingPageWelcome", so any value starting with
        /// "OnboardingPage" belongs to this group.
        /// </summary>
        public const string OnboardingPageIndicator = nameof(OnboardingPageIndicator);
        public const string OnboardingPageWelcome = nameof(OnboardingPageWelcome);
        public const string OnboardingPagePermissions = nameof(OnboardingPagePermissions);
        public const string OnboardingPageMarkets = nameof(OnboardingPageMarkets);
        public const string OnboardingPageFinish = nameof(OnboardingPageFinish);
        public const string OnboardingPageWhereAreYou = nameof(OnboardingPageWhereAreYou);
        public const string OnboardingPageOurClosetMarket = nameof(OnboardingPageOurClosetMarket);
        public const string OnboardingPageWeLove = nameof(OnboardingPageWeLove);
        public const string OnboardingPageTerms = nameof(OnboardingPageTerms);
        /// <summary>
        /// OnboardingPageUpdateTerms and OnboardingPageTermsBlurb end the same way as
        /// TermsAndConditionsPageUpdateTerms and TermsAndConditionsPageTermsBlurb. Only the page
        /// prefix distinguishes each pair of values.
        /// </summary>
        public const string OnboardingPageUpdateTerms = nameof(OnboardingPageUpdateTerms);
        public const string OnboardingPageTermsBlurb = nameof(OnboardingPageTermsBlurb);
        public const string OnboardingPageInstantAccessInfo = nameof(OnboardingPageInstantAccessInfo);
        public const string OnboardingPageInstantAccessInfoBlurb = nameof(OnboardingPageInstantAccessInfoBlurb);
        /// <summary>
        /// The three instant-access buttons share the stem OnboardingPageInstantAccess and differ
        /// by the word before Button: LearnMore, Continue or Nevermind.
        /// </summary>
        public const string OnboardingPageInstantAccessLearnMoreButton = nameof(OnboardingPageInstantAccessLearnMoreButton);
        public const string OnboardingPageInstantAccessContinueButton = nameof(OnboardingPageInstantAccessContinueButton);
        public const string OnboardingPageInstantAccessNevermindButton = nameof(OnboardingPageInstantAccessNevermindButton);
        /// <summary>
        /// The permission buttons spell out Geolocation, Camera and Storage, but the X and Check
        /// constants below shorten them to Geo, Cam and Stor. A text search for "Geolocation" finds
        /// the button but not its two status constants.
        /// </summary>
        public const string OnboardingPageGeolocationPermissionButton = nameof(OnboardingPageGeolocationPermissionButton);
        public const string OnboardingPageCameraPermissionButton = nameof(OnboardingPageCameraPermissionButton);
        public const string OnboardingPageStoragePermissionButton = nameof(OnboardingPageStoragePermissionButton);
        public const string OnboardingPageMarketsList = nameof(OnboardingPageMarketsList);
        public const string OnboardingPageGetStartedButton = nameof(OnboardingPageGetStartedButton);
        public const string OnboardingPageLogInButton = nameof(OnboardingPageLogInButton);
        public const string OnboardingPageSignUpButton = nameof(OnboardingPageSignUpButton);
        /// <summary>
        /// Each permission has an X constant and a Check constant, three pairs in all. The members
        /// of a pair differ only in their last word.
        /// </summary>
        public const string OnboardingPageGeoPermissionsX = nameof(OnboardingPageGeoPermissionsX);
        public const string OnboardingPageGeoPermissionsCheck = nameof(OnboardingPageGeoPermissionsCheck);
        public const string OnboardingPageCamPermissionsX = nameof(OnboardingPageCamPermissionsX);
        public const string OnboardingPageCamPermissionsCheck = nameof(OnboardingPageCamPermissionsCheck);
        public const string OnboardingPageStorPermissionsX = nameof(OnboardingPageStorPermissionsX);
        public const string OnboardingPageStorPermissionsCheck = nameof(OnboardingPageStorPermissionsCheck);

        // Home Page
        public const string HomePage = nameof(HomePage);
        /// <summary>
        /// HomePageNavBarLogo capitalises Bar, while SearchPageHomeNavbarLogo does not. Since
        /// nameof copies the spelling, the two values differ in case as well as in prefix.
        /// </summary>
        public const string HomePageNavBarLogo = nameof(HomePageNavBarLogo);
        public const string HomePageSearchIconButton = nameof(HomePageSearchIconButton);
        public const string HomePageFilterIconButton = nameof(HomePageFilterIconButton);
        public const string HomePageHomeClosetToYouLabel = nameof(HomePageHomeClosetToYouLabel);
        /// <summary>
        /// The home page list view has the value "HomePageMainListView", distinct from
        /// HousingMarketPageListView and OfferRequestListPageListView, which end the same way under
        /// other prefixes.
        /// </summary>
        public const string HomePageMainListView = nameof(HomePageMainListView);
        public const string HomePageSellingYourHomeLabel = nameof(HomePageSellingYourHomeLabel);
        public const string HomePageRequestAnOfferButton = nameof(HomePageRequestAnOfferButton);
        public const string HomePageRecentlyListedLabel = nameof(HomePageRecentlyListedLabel);
        public const string HomePageFavoritesLabel = nameof(HomePageFavoritesLabel);
        /// <summary>
        /// HomePageHomeClosetToYouLabel and HomePageHomesClosetToYouRepeater differ by one letter
        /// in their middle word as well as by their suffix. Each should be referenced through its
        /// own constant.
        /// </summary>
        public const string HomePageHomesClosetToYouRepeater = nameof(HomePageHomesClosetToYouRepeater);
        public const string HomePageSortButton = nameof(HomePageSortButton);
        public const string HomePageSearchBar = nameof(HomePageSearchBar);
        /// <summary>
        /// HomeViewNearbyPropertyImage is the one Home constant starting with HomeView rather than
        /// HomePage. Because "V" follows "P", it sorts after every HomePage entry.
        /// </summary>
        public const string HomeViewNearbyPropertyImage = nameof(HomeViewNearbyPropertyImage);
        public const string HomePageNearbyHomeView = nameof(HomePageNearbyHomeView);
        /// <summary>
        /// HomePageNoListingsFound and HomePageModifyFiltersButton have counterparts
        /// SearchPageNoListingsFound and SearchPageModifyFiltersButton. Each pair differs only in
        /// its page prefix.
        /// </summary>
        public const string HomePageNoListingsFound = nameof(HomePageNoListingsFound);
        public const string HomePageModifyFiltersButton = nameof(HomePageModifyFiltersButton);

        // Connect With Us Page
        public const string ConnectWithUsPage = nameof(ConnectWithUsPage);
        public const string ConnectWithUsPageVersionLabel = nameof(ConnectWithUsPageVersionLabel);
        public const string ConnectWithUsPageReleaseChannelLabel = nameof(ConnectWithUsPageReleaseChannelLabel);
        /// <summary>
        /// The call and email labels are separate constants from the Phone and Email buttons below,
        /// so a label and its neighbouring button never share a value.
        /// </summary>
        public const string ConnectWithUsPageCallPhoneNumberLabel = nameof(ConnectWithUsPageCallPhoneNumberLabel);
        public const string ConnectWithUsPageSendEmailLabel = nameof(ConnectWithUsPageSendEmailLabel);
        public const string ConnectWithUsPageCompanyDescription = nameof(ConnectWithUsPageCompanyDescription);
        public const string ConnectWithUsPageConnectWithUsLabel = nameof(ConnectWithUsPageConnectWithUsLabel);
        /// <summary>
        /// The contact and social controls come as six pairs: Phone, Email, Facebook, Instagram,
        /// LinkedIn and Twitter. In each pair the recognizer value is the button value plus
        /// "GestureRecognizer", e.g. "ConnectWithUsPagePhoneButton" and
        /// "ConnectWithUsPagePhoneButtonGestureRecognizer".
        /// </summary>
        public const string ConnectWithUsPagePhoneButton = nameof(ConnectWithUsPagePhoneButton);
        public const string ConnectWithUsPagePhoneButtonGestureRecognizer = nameof(ConnectWithUsPagePhoneButtonGestureRecognizer);
        public const string ConnectWithUsPageEmailButton = nameof(ConnectWithUsPageEmailButton);
        public const string ConnectWithUsPageEmailButtonGestureRecognizer = nameof(ConnectWithUsPageEmailButtonGestureRecognizer);
        public const string ConnectWithUsPageFacebookButton = nameof(ConnectWithUsPageFacebookButton);
        public const string ConnectWithUsPageFacebookButtonGestureRecognizer = nameof(ConnectWithUsPageFacebookButtonGestureRecognizer);
        public const string ConnectWithUsPageInstagramButton = nameof(ConnectWithUsPageInstagramButton);
        public const string ConnectWithUsPageInstagramButtonGestureRecognizer = nameof(ConnectWithUsPageInstagramButtonGestureRecognizer);
        public const string ConnectWithUsPageLinkedInButton = nameof(ConnectWithUsPageLinkedInButton);
        public const string ConnectWithUsPageLinkedInButtonGestureRecognizer = nameof(ConnectWithUsPageLinkedInButtonGestureRecognizer);
        public const string ConnectWithUsPageTwitterButton = nameof(ConnectWithUsPageTwitterButton);
        public const string ConnectWithUsPageTwitterButtonGestureRecognizer = nameof(ConnectWithUsPageTwitterButtonGestureRecognizer);

        // Housing Market Page
        public const string HousingMarketPage = nameof(HousingMarketPage);
        /// <summary>
        /// The Housing Market group holds only two values, "HousingMarketPage" and
        /// "HousingMarketPageListView". AccountSettingsPageHousingMarket in the settings menu is a
        /// different string.
        /// </summary>
        public const string HousingMarketPageListView = nameof(HousingMarketPageListView);

        // Disposition Details Page
        public const string DispositionDetailsPage = nameof(DispositionDetailsPage);
        /// <summary>
        /// The share and favorite buttons lead this group. FullScreenImageCarouselFavoriteButton
        /// and the two ListingViewCell favorite constants are separate favorite controls with their
        /// own values.
        /// </summary>
        public const string DispositionDetailsPageShareButton = nameof(DispositionDetailsPageShareButton);
        public const string DispositionDetailsPageFavoriteButton = nameof(DispositionDetailsPageFavoriteButton);
        public const string DispositionDetailsPagePropertyImage = nameof(DispositionDetailsPagePropertyImage);
        /// <summary>
        /// ImageButtonIcon and ImageButtonCount share the ImageButton stem and differ only in their
        /// last word. The icon and the count each get their own identifier.
        /// </summary>
        public const string DispositionDetailsPageImageButtonIcon = nameof(DispositionDetailsPageImageButtonIcon);
        public const string DispositionDetailsPageImageButtonCount = nameof(DispositionDetailsPageImageButtonCount);
        /// <summary>
        /// The fourteen address card constants that follow all begin with
        /// DispositionDetailsPageAddressCard, so the card and its parts sort into one block.
        /// </summary>
        public const string DispositionDetailsPageAddressCard = nameof(DispositionDetailsPageAddressCard);
        public const string DispositionDetailsPageAddressCardSignpostIcon = nameof(DispositionDetailsPageAddressCardSignpostIcon);
        public const string DispositionDetailsPageAddressCardStatus = nameof(DispositionDetailsPageAddressCardStatus);
        public const string DispositionDetailsPageAddressCardLanvilioPropertyLabel = nameof(DispositionDetailsPageAddressCardLanvilioPropertyLabel);
        public const string DispositionDetailsPageAddressCardPrice = nameof(DispositionDetailsPageAddressCardPrice);
        /// <summary>
        /// Bedrooms, bathrooms and square feet each have an Icon constant and a value constant. For
        /// square feet the value constant ends in SquareFeet, not in a Count suffix.
        /// </summary>
        public const string DispositionDetailsPageAddressCardBedroomIcon = nameof(DispositionDetailsPageAddressCardBedroomIcon);
        public const string DispositionDetailsPageAddressCardBedroomCount = nameof(DispositionDetailsPageAddressCardBedroomCount);
        public const string DispositionDetailsPageAddressCardBathroomIcon = nameof(DispositionDetailsPageAddressCardBathroomIcon);
        public const string DispositionDetailsPageAddressCardBathroomCount = nameof(DispositionDetailsPageAddressCardBathroomCount);
        public const string DispositionDetailsPageAddressCardSquareFeetIcon = nameof(DispositionDetailsPageAddressCardSquareFeetIcon);
        public const string DispositionDetailsPageAddressCardSquareFeet = nameof(DispositionDetailsPageAddressCardSquareFeet);
        /// <summary>
        /// DispositionDetailsPageAddressCardPropertyImage differs from
        /// DispositionDetailsPagePropertyImage only by the AddressCard segment, so the page image
        /// and the card image are distinct values.
        /// </summary>
        public const string DispositionDetailsPageAddressCardPropertyImage = nameof(DispositionDetailsPageAddressCardPropertyImage);
        public const string DispositionDetailsPageAddressCardStreetAddress = nameof(DispositionDetailsPageAddressCardStreetAddress);
        public const string DispositionDetailsPageAddressCardCityStateZip = nameof(DispositionDetailsPageAddressCardCityStateZip);
        /// <summary>
        /// This page has two directions buttons, one on the address card and one on the floating
        /// info bar. Their values differ by AddressCard versus FloatingInfoBar.
        /// </summary>
        public const string DispositionDetailsPageAddressCardDirectionsButton = nameof(DispositionDetailsPageAddressCardDirectionsButton);
        public const string DispositionDetailsPageGatedCommunityCard = nameof(DispositionDetailsPageGatedCommunityCard);
        /// <summary>
        /// The OPHL card and its button share the stem DispositionDetailsPageOPHLCard. The button
        /// value adds only "Button", the same Card/CardButton pattern the request-offer card uses.
        /// </summary>
        public const string DispositionDetailsPageOPHLCard = nameof(DispositionDetailsPageOPHLCard);
        public const string DispositionDetailsPageOPHLCardButton = nameof(DispositionDetailsPageOPHLCardButton);
        /// <summary>
        /// The description card constant is the stem for the title, the description, the
        /// quick-facts title and the fact constants that follow.
        /// </summary>
        public const string DispositionDetailsPageDescriptionCard = nameof(DispositionDetailsPageDescriptionCard);
        public const string DispositionDetailsPageDescriptionCardTitle = nameof(DispositionDetailsPageDescriptionCardTitle);
        public const string DispositionDetailsPageDescriptionCardDescription = nameof(DispositionDetailsPageDescriptionCardDescription);
        public const string DispositionDetailsPageDescriptionCardQuickFactsTitle = nameof(DispositionDetailsPageDescriptionCardQuickFactsTitle);
        /// <summary>
        /// Fifteen fact constants, from HomeSize to County, each add one fact name after
        /// DispositionDetailsPageDescriptionCard. The fact name is the only part that varies.
        /// </summary>
        public const string DispositionDetailsPageDescriptionCardHomeSize = nameof(DispositionDetailsPageDescriptionCardHomeSize);
        public const string DispositionDetailsPageDescriptionCardDollarSquareFoot = nameof(DispositionDetailsPageDescriptionCardDollarSquareFoot);
        public const string DispositionDetailsPageDescriptionCardLotSize = nameof(DispositionDetailsPageDescriptionCardLotSize);
        public const string DispositionDetailsPageDescriptionCardPropertyType = nameof(DispositionDetailsPageDescriptionCardPropertyType);
        public const string DispositionDetailsPageDescriptionCardYearBuilt = nameof(DispositionDetailsPageDescriptionCardYearBuilt);
        public const string DispositionDetailsPageDescriptionCardHousePlan = nameof(DispositionDetailsPageDescriptionCardHousePlan);
        public const string DispositionDetailsPageDescriptionCardConstruction = nameof(DispositionDetailsPageDescriptionCardConstruction);
        /// <summary>
        /// The description card uses the plural Bedrooms and Bathrooms, while the address card uses
        /// BedroomCount and BathroomCount. The four values are distinct strings.
        /// </summary>
        public const string DispositionDetailsPageDescriptionCardBedrooms = nameof(DispositionDetailsPageDescriptionCardBedrooms);
        public const string DispositionDetailsPageDescriptionCardBathrooms = nameof(DispositionDetailsPageDescriptionCardBathrooms);
        public const string DispositionDetailsPageDescriptionCardParking = nameof(DispositionDetailsPageDescriptionCardParking);
        public const string DispositionDetailsPageDescriptionCardRoof = nameof(DispositionDetailsPageDescriptionCardRoof);
        public const string DispositionDetailsPageDescriptionCardPool = nameof(DispositionDetailsPageDescriptionCardPool);
        public const string DispositionDetailsPageDescriptionCardHomeOwnersAssociation = nameof(DispositionDetailsPageDescriptionCardHomeOwnersAssociation);
        public const string DispositionDetailsPageDescriptionCardSolar = nameof(DispositionDetailsPageDescriptionCardSolar);
        public const string DispositionDetailsPageDescriptionCardCounty = nameof(DispositionDetailsPageDescriptionCardCounty);
        /// <summary>
        /// The MLS disclaimer has a constant for the disclaimer itself plus Logo and Label
        /// constants, all sharing the DispositionDetailsPageMLSDisclaimer stem.
        /// </summary>
        public const string DispositionDetailsPageMLSDisclaimer = nameof(DispositionDetailsPageMLSDisclaimer);
        public const string DispositionDetailsPageMLSDisclaimerLogo = nameof(DispositionDetailsPageMLSDisclaimerLogo);
        public const string DispositionDetailsPageMLSDisclaimerLabel = nameof(DispositionDetailsPageMLSDisclaimerLabel);
        /// <summary>
        /// The Interested, InstantAccess and Contact buttons, and the contact gesture recognizer,
        /// use DispositionDetails without Page. Because "C" and "I" sort before "P", these four
        /// come ahead of the prefixed entries in a sorted list.
        /// </summary>
        public const string DispositionDetailsInterestedButton = nameof(DispositionDetailsInterestedButton);
        public const string DispositionDetailsInstantAccessButton = nameof(DispositionDetailsInstantAccessButton);
        public const string DispositionDetailsContactButton = nameof(DispositionDetailsContactButton);
        public const string DispositionDetailsPageRequestOfferCard = nameof(DispositionDetailsPageRequestOfferCard);
        public const string DispositionDetailsPageRequestOfferCardButton = nameof(DispositionDetailsPageRequestOfferCardButton);
        /// <summary>
        /// This recognizer pairs by name with DispositionDetailsContactButton. Unlike the
        /// ConnectWithUs recognizers, its value is not the button value plus a suffix, because
        /// "Button" does not appear in it.
        /// </summary>
        public const string DispositionDetailsContactGestureRecognizer = nameof(DispositionDetailsContactGestureRecognizer);
        /// <summary>
        /// MapViewContainer and MapView differ only by the trailing Container, so each has its own
        /// identifier.
        /// </summary>
        public const string DispositionDetailsPageMapViewContainer = nameof(DispositionDetailsPageMapViewContainer);
        public const string DispositionDetailsPageMapView = nameof(DispositionDetailsPageMapView);
        public const string DispositionDetailsPageOpenHouseLabel = nameof(DispositionDetailsPageOpenHouseLabel);
        /// <summary>
        /// The floating info bar repeats the address card's image, street address, city-state-zip
        /// and directions constants under the FloatingInfoBar stem. Each value stays distinct from
        /// its address card counterpart.
        /// </summary>
        public const string DispositionDetailsPageFloatingInfoBar = nameof(DispositionDetailsPageFloatingInfoBar);
        public const string DispositionDetailsPageFloatingInfoBarImage = nameof(DispositionDetailsPageFloatingInfoBarImage);
        public const string DispositionDetailsPageFloatingInfoBarStreetAddress = nameof(DispositionDetailsPageFloatingInfoBarStreetAddress);
        public const string DispositionDetailsPageFloatingInfoBarCityStateZip = nameof(DispositionDetailsPageFloatingInfoBarCityStateZip);
        public const string DispositionDetailsPageFloatingInfoBarDirectionsButton = nameof(DispositionDetailsPageFloatingInfoBarDirectionsButton);
        /// <summary>
        /// The similar-nearby names nest three levels: view, repeater and repeater item. Each value
        /// is the previous one with one more word appended.
        /// </summary>
        public const string DispositionDetailsPageSimilarNearbyView = nameof(DispositionDetailsPageSimilarNearbyView);
        public const string DispositionDetailsPageSimilarNearbyViewRepeater = nameof(DispositionDetailsPageSimilarNearbyViewRepeater);
        public const string DispositionDetailsPageSimilarNearbyViewRepeaterItem = nameof(DispositionDetailsPageSimilarNearbyViewRepeaterItem);
        /// <summary>
        /// ShowingHistoryCardLabel uses Showing in the singular, while ShowingsHistoryPage and
        /// AccountOverviewPageShowingsHistory use Showings. Text matches must follow each spelling.
        /// </summary>
        public const string DispositionDetailsPageShowingHistoryCardLabel = nameof(DispositionDetailsPageShowingHistoryCardLabel);
        public const string DispositionDetailsPageInterestCardLabel = nameof(DispositionDetailsPageInterestCardLabel);


        // ListingViewCell
        public const string ListingViewCell = nameof(ListingViewCell);
        /// <summary>
        /// ListingViewCell names a cell rather than a page, so the group prefix has no Page. Every
        /// member value starts with "ListingViewCell".
        /// </summary>
        public const string ListingViewCellCardView = nameof(ListingViewCellCardView);
        public const string ListingViewCellImage = nameof(ListingViewCellImage);
        public const string ListingViewCellInstantAccessButton = nameof(ListingViewCellInstantAccessButton);
        /// <summary>
        /// ListingViewCellIsFavoritebutton and ListingViewCellIsNotFavoritebutton end in a
        /// lower-case b, unlike ListingViewCellInstantAccessButton. Matching by text has to respect
        /// that case.
        /// </summary>
        public const string ListingViewCellIsFavoritebutton = nameof(ListingViewCellIsFavoritebutton);
        public const string ListingViewCellIsNotFavoritebutton = nameof(ListingViewCellIsNotFavoritebutton);
        public const string ListingViewCellStatusLabel = nameof(ListingViewCellStatusLabel);
        public const string ListingViewCellListPriceLabel = nameof(ListingViewCellListPriceLabel);
        public const string ListingViewCellStreetAddressLabel = nameof(ListingViewCellStreetAddressLabel);
        public const string ListingViewCellCityStateZipLabel = nameof(ListingViewCellCityStateZipLabel);
        public const string ListingViewCellBedroomsLabel = nameof(ListingViewCellBedroomsLabel);
        public const string ListingViewCellBathroomsLabel = nameof(ListingViewCellBathroomsLabel);
        public const string ListingViewCellSquarFootageLabel = nameof(ListingViewCellSquarFootageLabel);
        public const string ListingViewCellOpenHouseLabel = nameof(ListingViewCellOpenHouseLabel);

        // Filter Listing Page
        public const string FilterListingPage = nameof(FilterListingPage);
        /// <summary>
        /// Most Filter Listing options pair a Label constant with a CheckBox constant, e.g.
        /// FilterListingPageMustHavePoolLabel and FilterListingPageMustHavePoolCheckBox. The two
        /// differ only in their suffix.
        /// </summary>
        public const string FilterListingPageCloseButton = nameof(FilterListingPageCloseButton);
        /// <summary>
        /// FliterListingPageFilterListingsLabel begins with "Fliter". Because "l" follows "i", it
        /// sorts after every FilterListingPage entry rather than among them.
        /// </summary>
        public const string FliterListingPageFilterListingsLabel = nameof(FliterListingPageFilterListingsLabel);
        public const string FilterListingPageHomePriceLabel = nameof(FilterListingPageHomePriceLabel);
        public const string FilterListingPageSquareFeetLabel = nameof(FilterListingPageSquareFeetLabel);
        public const string FilterListingPageBedroomsLabel = nameof(FilterListingPageBedroomsLabel);
        public const string FilterListingPageBathroomsLabel = nameof(FilterListingPageBathroomsLabel);
        public const string FilterListingPageAmenitiesLabel = nameof(FilterListingPageAmenitiesLabel);
        public const string FilterListingPageListingStatusLabel = nameof(FilterListingPageListingStatusLabel);
        /// <summary>
        /// The price and square-feet ranges each use a Minimum and a Maximum picker constant, four
        /// pickers in all, with no matching label or checkbox per bound.
        /// </summary>
        public const string FilterListingPageMinimumPricePicker = nameof(FilterListingPageMinimumPricePicker);
        public const string FilterListingPageMaximumPricePicker = nameof(FilterListingPageMaximumPricePicker);
        public const string FilterListingPageMinimumSquareFeetPicker = nameof(FilterListingPageMinimumSquareFeetPicker);
        public const string FilterListingPageMaximumSquareFeetPicker = nameof(FilterListingPageMaximumSquareFeetPicker);
        public const string FilterListingPageMustHavePoolLabel = nameof(FilterListingPageMustHavePoolLabel);
        public const string FilterListingPageMustHavePoolCheckBox = nameof(FilterListingPageMustHavePoolCheckBox);
        public const string FilterListingPageForSaleLabel = nameof(FilterListingPageForSaleLabel);
        public const string FilterListingPageForSaleCheckBox = nameof(FilterListingPageForSaleCheckBox);
        public const string FilterListingPageUnderContractLabel = nameof(FilterListingPageUnderContractLabel);
        public const string FilterListingPageUnderContractCheckBox = nameof(FilterListingPageUnderContractCheckBox);
        public const string FilterListingPageComingSoonLabel = nameof(FilterListingPageComingSoonLabel);
        public const string FilterListingPageComingSoonCheckBox = nameof(FilterListingPageComingSoonCheckBox);
        public const string FilterListingPageLanvilioHomesOnlyLabel = nameof(FilterListingPageLanvilioHomesOnlyLabel);
        public const string FilterListingPageLanvilioHomesOnlyCheckBox = nameof(FilterListingPageLanvilioHomesOnlyCheckBox);
        public const string FilterListingPageLanvilioInstantAccessOnlyLabel = nameof(FilterListingPageLanvilioInstantAccessOnlyLabel);
        public const string FilterListingPageLanvilioInstantAccessOnlyCheckBox = nameof(FilterListingPageLanvilioInstantAccessOnlyCheckBox);
        public const string FilterListingPageLearnMoreLabelLink = nameof(FilterListingPageLearnMoreLabelLink);
        /// <summary>
        /// ApplyCommandButton, ResetButton and SaveSearchButton carry no page prefix. Their values
        /// are short generic strings that sort away from the FilterListingPage block.
        /// </summary>
        public const string ApplyCommandButton = nameof(ApplyCommandButton);
        public const string ResetButton = nameof(ResetButton);
        public const string SaveSearchButton = nameof(SaveSearchButton);
        /// <summary>
        /// Lot size, year built and property type have only Label constants. Of the property-type
        /// options, CondoTownhome, Manufactured, SingleFamily and Other have both Label and
        /// CheckBox constants, while MultiFamily, Condo, Apartments and Townhome have only a Label.
        /// </summary>
        public const string FilterListingPageLotSizeLabel = nameof(FilterListingPageLotSizeLabel);
        public const string FilterListingPageYearBuiltLabel = nameof(FilterListingPageYearBuiltLabel);
        public const string FilterListingPagePropertyTypeLabel = nameof(FilterListingPagePropertyTypeLabel);
        public const string FilterListingPageCondoTownhomeLabel = nameof(FilterListingPageCondoTownhomeLabel);
        public const string FilterListingPageCondoTownhomeCheckBox = nameof(FilterListingPageCondoTownhomeCheckBox);
        public const string FilterListingPageManufacturedLabel = nameof(FilterListingPageManufacturedLabel);
        public const string FilterListingPageManufacturedCheckBox = nameof(FilterListingPageManufacturedCheckBox);
        public const string FilterListingPageSingleFamilyLabel = nameof(FilterListingPageSingleFamilyLabel);
        public const string FilterListingPageMultiFamilyLabel = nameof(FilterListingPageMultiFamilyLabel);
        public const string FilterListingPageCondoLabel = nameof(FilterListingPageCondoLabel);
        public const string FilterListingPageApartmentsLabel = nameof(FilterListingPageApartmentsLabel);
        public const string FilterListingPageTownhomeLabel = nameof(FilterListingPageTownhomeLabel);
        public const string FilterListingPageSingleFamilyCheckBox = nameof(FilterListingPageSingleFamilyCheckBox);
        public const string FilterListingPageOtherLabel = nameof(FilterListingPageOtherLabel);
        public const string FilterListingPageOtherCheckBox = nameof(FilterListingPageOtherCheckBox);

        // Instant Access page
        public const string InstantAccessPage = nameof(InstantAccessPage);
        /// <summary>
        /// The Instant Access page pairs a container constant with the property info card constant
        /// that shares its stem, followed by an information text constant and three buttons.
        /// </summary>
        public const string InstantAccessPagePropertyInfoCardContainer = nameof(InstantAccessPagePropertyInfoCardContainer);
        public const string InstantAccessPagePropertyInfoCard = nameof(InstantAccessPagePropertyInfoCard);
        public const string InstantAccessPageInformationText = nameof(InstantAccessPageInformationText);
        public const string InstantAccessPageOpenDoorButton = nameof(InstantAccessPageOpenDoorButton);
        public const string InstantAccessPageHavingTroubleButton = nameof(InstantAccessPageHavingTroubleButton);
        public const string InstantAccessPageImInButton = nameof(InstantAccessPageImInButton);

        // User Safety Modal Page
        public const string UserSafetyModalPage = nameof(UserSafetyModalPage);
        /// <summary>
        /// The safety modal spells Checkbox with a lower-case b, as
        /// AgentInstantAccessModalPageCheckbox does.
        /// </summary>
        public const string UserSafetyModalPageCheckbox = nameof(UserSafetyModalPageCheckbox);
        public const string UserSafetyModalPageCloseButton = nameof(UserSafetyModalPageCloseButton);
        /// <summary>
        /// The safety modal defines four recognizer constants with no matching Button constants.
        /// Each value ends in "TapGestureRecognizer", unlike the ConnectWithUs recognizers, which
        /// end in "ButtonGestureRecognizer".
        /// </summary>
        public const string UserSafetyModalPageAppleAppTapGestureRecognizer = nameof(UserSafetyModalPageAppleAppTapGestureRecognizer);
        public const string UserSafetyModalPageAndroidAppTapGestureRecognizer = nameof(UserSafetyModalPageAndroidAppTapGestureRecognizer);
        public const string UserSafetyModalPageSafetyBlogTapGestureRecognizer = nameof(UserSafetyModalPageSafetyBlogTapGestureRecognizer);
        public const string UserSafetyModalPageCovidCdcTapGestureRecognizer = nameof(UserSafetyModalPageCovidCdcTapGestureRecognizer);

        // Search Page
        public const string SearchPage = nameof(SearchPage);
        public const string SearchPageHomeNavbarLogo = nameof(SearchPageHomeNavbarLogo);
        public const string SearchPageFilterIcon = nameof(SearchPageFilterIcon);
        /// <summary>
        /// SearchPageMapListIcon names a single icon, while the map itself has its own constant,
        /// SearchPageMapView.
        /// </summary>
        public const string SearchPageMapListIcon = nameof(SearchPageMapListIcon);
        public const string SearchPageSearchIcon = nameof(SearchPageSearchIcon);
        public const string SearchPageMapView = nameof(SearchPageMapView);
        /// <summary>
        /// The search bar and its clear button share the stem SearchPageSearchBar, and the clear
        /// button's value adds "ClearButton".
        /// </summary>
        public const string SearchPageSearchBarClearButton = nameof(SearchPageSearchBarClearButton);
        public const string SearchPageSearchBar = nameof(SearchPageSearchBar);
        public const string SearchPageNoListingsFound = nameof(SearchPageNoListingsFound);
        public const string SearchPageModifyFiltersButton = nameof(SearchPageModifyFiltersButton);

        // Interested Page
        public const string InterestedPage = nameof(InterestedPage);
        /// <summary>
        /// The Interested page fields use the page prefix with no Entry suffix, e.g.
        /// "InterestedPageEmail", unlike UpdateProfilePageEmailEntry.
        /// </summary>
        public const string InterestedPageFirstName = nameof(InterestedPageFirstName);
        public const string InterestedPageLastName = nameof(InterestedPageLastName);
        public const string InterestedPagePhoneNumber = nameof(InterestedPagePhoneNumber);
        public const string InterestedPageEmail = nameof(InterestedPageEmail);
        /// <summary>
        /// Each of the three options has a base constant and a CheckboxLabel constant. The label
        /// value is the base value plus "CheckboxLabel".
        /// </summary>
        public const string InterestedPageWorkingWithAgent = nameof(InterestedPageWorkingWithAgent);
        public const string InterestedPageWorkingWithAgentCheckboxLabel = nameof(InterestedPageWorkingWithAgentCheckboxLabel);
        public const string InterestedPageThinkingOfMakingOffer = nameof(InterestedPageThinkingOfMakingOffer);
        public const string InterestedPageThinkingOfMakingOfferCheckboxLabel = nameof(InterestedPageThinkingOfMakingOfferCheckboxLabel);
        public const string InterestedPageInterestedInSelling = nameof(InterestedPageInterestedInSelling);
        public const string InterestedPageInterestedInSellingCheckboxLabel = nameof(InterestedPageInterestedInSellingCheckboxLabel);
        public const string InterestedPageSubmitButton = nameof(InterestedPageSubmitButton);
        /// <summary>
        /// InterestedLegalLabel has no Page in its prefix, so it sorts ahead of both the
        /// InterestedListingsPage and InterestedPage groups.
        /// </summary>
        public const string InterestedLegalLabel = nameof(InterestedLegalLabel);

        // Account Overview Page
        public const string AccountOverviewPage = nameof(AccountOverviewPage);
        /// <summary>
        /// The overview has both login and sign-up button constants. MyLanvilioList and MoreList
        /// sit alongside item constants such as ContactRequest and ShowingsHistory, which carry no
        /// control-type suffix.
        /// </summary>
        public const string AccountOverviewPageAccountSettingsButton = nameof(AccountOverviewPageAccountSettingsButton);
        public const string AccountOverviewPageLoginButton = nameof(AccountOverviewPageLoginButton);
        public const string AccountOverviewPageLoggedInUserLabel = nameof(AccountOverviewPageLoggedInUserLabel);
        public const string AccountOverviewPageMyLanvilioList = nameof(AccountOverviewPageMyLanvilioList);
        public const string AccountOverviewPageMoreList = nameof(AccountOverviewPageMoreList);
        public const string AccountOverviewPageSignUpButton = nameof(AccountOverviewPageSignUpButton);
        public const string AccountOverviewPageVerifyEmailAddress = nameof(AccountOverviewPageVerifyEmailAddress);
        public const string AccountOverviewPageContactRequest = nameof(AccountOverviewPageContactRequest);
        public const string AccountOverviewPageRequestedPurchaseOffers = nameof(AccountOverviewPageRequestedPurchaseOffers);
        public const string AccountOverviewPageShowingsHistory = nameof(AccountOverviewPageShowingsHistory);
        public const string AccountOverviewPageRequestAnOffer = nameof(AccountOverviewPageRequestAnOffer);
        public const string AccountOverviewPageConnectWithUs = nameof(AccountOverviewPageConnectWithUs);
        /// <summary>
        /// AccountOverviewPagePortalLinkButton and the Portal Connection modal constants share the
        /// word Portal but not a prefix, so they appear in separate places in a sorted list.
        /// </summary>
        public const string AccountOverviewPagePortalLinkButton = nameof(AccountOverviewPagePortalLinkButton);

        //Account Settings Menu Page
        public const string AccountSettingsMenuPage = nameof(AccountSettingsMenuPage);
        /// <summary>
        /// The menu's page and list constants use AccountSettingsMenuPage, while its fourteen item
        /// constants use the shorter AccountSettingsPage. Since "M" precedes "P", the two menu
        /// constants sort ahead of the items.
        /// </summary>
        public const string AccountSettingsMenuPageList = nameof(AccountSettingsMenuPageList);
        public const string AccountSettingsPageHousingMarket = nameof(AccountSettingsPageHousingMarket);
        public const string AccountSettingsPageGiveUsFeedback = nameof(AccountSettingsPageGiveUsFeedback);
        public const string AccountSettingsPageReportABug = nameof(AccountSettingsPageReportABug);
        public const string AccountSettingsPageRateOurApp = nameof(AccountSettingsPageRateOurApp);
        public const string AccountSettingsPageClearData = nameof(AccountSettingsPageClearData);
        public const string AccountSettingsPageSignOut = nameof(AccountSettingsPageSignOut);
        /// <summary>
        /// LogIn and SignUp capitalise their second word here, like the onboarding buttons and
        /// unlike LoginButton and SignupButton.
        /// </summary>
        public const string AccountSettingsPageLogIn = nameof(AccountSettingsPageLogIn);
        public const string AccountSettingsPageSignUp = nameof(AccountSettingsPageSignUp);
        public const string AccountSettingsPageUpdateProfile = nameof(AccountSettingsPageUpdateProfile);
        public const string AccountSettingsPageUserPreferences = nameof(AccountSettingsPageUserPreferences);
        public const string AccountSettingsPageChangePassword = nameof(AccountSettingsPageChangePassword);
        public const string AccountSettingsPageVerifyEmail = nameof(AccountSettingsPageVerifyEmail);
        public const string AccountSettingsPageVerifyPhone = nameof(AccountSettingsPageVerifyPhone);
        public const string AccountSettingsPageDeleteAccount = nameof(AccountSettingsPageDeleteAccount);

        // Offer Request Deatils Page
        public const string OfferRequestDetailsPageGroupName = nameof(OfferRequestDetailsPageGroupName);

        /// <summary>
        /// AutomationGroup takes the group name as its argument, and attribute arguments must be
        /// compile-time constants, so the group name is itself a const. The value here is
        /// "OfferRequestDetailsPageGroupName". It tags the six constants below but is not tagged
        /// itself.
        /// </summary>
        [AutomationGroup(OfferRequestDetailsPageGroupName)]
        public const string OfferRequestDetailsPage = nameof(OfferRequestDetailsPage);
        /// <summary>
        /// An attribute applies only to the member directly under it, so each constant in the group
        /// repeats it. A new constant for this page needs its own AutomationGroup line to join the
        /// group.
        /// </summary>
        [AutomationGroup(OfferRequestDetailsPageGroupName)]
        public const string OfferRequestDetailsPageImage = nameof(OfferRequestDetailsPageImage);
        [AutomationGroup(OfferRequestDetailsPageGroupName)]
        public const string OfferRequestDetailsPageAddressCard = nameof(OfferRequestDetailsPageAddressCard);
        [AutomationGroup(OfferRequestDetailsPageGroupName)]
        public const string OfferRequestDetailsPageFactsCard = nameof(OfferRequestDetailsPageFactsCard);
        [AutomationGroup(OfferRequestDetailsPageGroupName)]
        public const string OfferRequestDetailsPageTimeline = nameof(OfferRequestDetailsPageTimeline);
        [AutomationGroup(OfferRequestDetailsPageGroupName)]
        public const string OfferRequestDetailsPageContactsList = nameof(OfferRequestDetailsPageContactsList);

        // Offer Request List Page
        public const string OfferRequestListPageGroupNames = "OfferRequestListPageGroupName";

        /// <summary>
        /// This group name is a string literal rather than a nameof expression. Its value,
        /// "OfferRequestListPageGroupName", does not change when OfferRequestListPageGroupNames is
        /// renamed, and it ends in Name while the field name ends in Names.
        /// </summary>
        [AutomationGroup(OfferRequestListPageGroupNames)]
        public const string OfferRequestListPage = nameof(OfferRequestListPage);
        /// <summary>
        /// Four constants carry this group's tag: the page, its title and description labels, and
        /// the list view.
        /// </summary>
        [AutomationGroup(OfferRequestListPageGroupNames)]
        public const string OfferRequestListPageTitleLabel = nameof(OfferRequestListPageTitleLabel);
        [AutomationGroup(OfferRequestListPageGroupNames)]
        public const string OfferRequestListPageDescriptionLabel = nameof(OfferRequestListPageDescriptionLabel);
        [AutomationGroup(OfferRequestListPageGroupNames)]
        public const string OfferRequestListPageListView = nameof(OfferRequestListPageListView);

        // Upload Photos Modal Entry
        public const string UploadPhotosButton = nameof(UploadPhotosButton);
        /// <summary>
        /// UploadPhotosButton and AddPhotosPage sit under the upload heading but carry different
        /// stems. AddPhotosPage is also the prefix for the Add Photos controls below.
        /// </summary>
        public const string AddPhotosPage = nameof(AddPhotosPage);

        /// <summary>
        /// PhotoCategoryList, PleaseUploadPhotosLabel and ProvidingPhotosLabel have no page prefix,
        /// so each value is only its own short name.
        /// </summary>
        public const string PhotoCategoryList = nameof(PhotoCategoryList);

        // Empty State
        public const string PleaseUploadPhotosLabel = nameof(PleaseUploadPhotosLabel);

        public const string ProvidingPhotosLabel = nameof(ProvidingPhotosLabel);

        //Add Photos Page
        public const string AddPhotosPageCategoryLabel = nameof(AddPhotosPageCategoryLabel);
        public const string AddPhotosPageCategoryDescription = nameof(AddPhotosPageCategoryDescription);
        public const string AddPhotosPageAddPhotosButton = nameof(AddPhotosPageAddPhotosButton);
        public const string AddPhotosPageAddPhotosLabel = nameof(AddPhotosPageAddPhotosLabel);
        /// <summary>
        /// AddPhotosPagePreviousCategory and AddPhotosPageNextCategory have no Button suffix,
        /// unlike AddPhotosPageAddPhotosButton. They differ from each other only in Previous versus
        /// Next.
        /// </summary>
        public const string AddPhotosPagePreviousCategory = nameof(AddPhotosPagePreviousCategory);
        public const string AddPhotosPageNextCategory = nameof(AddPhotosPageNextCategory);

        //Upload Photos Page
        public const string UploadPhotosPage = nameof(UploadPhotosPage);

        // Email Confirmed Page
        public const string EmailConfirmedPage = nameof(EmailConfirmedPage);
        /// <summary>
        /// The Email Confirmed page holds one control, so its group has two values,
        /// "EmailConfirmedPage" and "EmailConfirmedPageContinueButton".
        /// </summary>
        public const string EmailConfirmedPageContinueButton = nameof(EmailConfirmedPageContinueButton);

        // Interested Listings Page
        public const string InterestedListingsPage = nameof(InterestedListingsPage);
        /// <summary>
        /// The interested, favorite and showings history pages share one pattern: a TitleLabel, a
        /// list and a NoDataLabel. The list suffix is ListingsList here and List on the other two.
        /// </summary>
        public const string InterestedListingsPageTitleLabel = nameof(InterestedListingsPageTitleLabel);
        public const string InterestedListingsPageListingsList = nameof(InterestedListingsPageListingsList);
        public const string InterestedListingsPageNoDataLabel = nameof(InterestedListingsPageNoDataLabel);

        // Favorite Listings Page
        public const string FavoriteListingsPage = nameof(FavoriteListingsPage);
        public const string FavoriteListingsPageTitleLabel = nameof(FavoriteListingsPageTitleLabel);
        public const string FavoriteListingsPageList = nameof(FavoriteListingsPageList);
        public const string FavoriteListingsPageNoDataLabel = nameof(FavoriteListingsPageNoDataLabel);

        // Showings History Page
        public const string ShowingsHistoryPage = nameof(ShowingsHistoryPage);
        public const string ShowingsHistoryPageTitleLabel = nameof(ShowingsHistoryPageTitleLabel);
        public const string ShowingsHistoryPageList = nameof(ShowingsHistoryPageList);
        public const string ShowingsHistoryPageNoDataLabel = nameof(ShowingsHistoryPageNoDataLabel);

        // Dialog Popup Page
        public const string PopupDialogPage = nameof(PopupDialogPage);
        /// <summary>
        /// The dialog popup has both an action button and a cancel button, while the large
        /// notification popup and the alert page below have only a cancel button. All three use the
        /// TitleLabel and MessageLabel suffixes.
        /// </summary>
        public const string PopupDialogPageTitleLabel = nameof(PopupDialogPageTitleLabel);
        public const string PopupDialogPageMessageLabel = nameof(PopupDialogPageMessageLabel);
        public const string PopupDialogPageActionButton = nameof(PopupDialogPageActionButton);
        public const string PopupDialogPageCancelButton = nameof(PopupDialogPageCancelButton);

        // Large Notification Popup Page
        public const string LargeNotificationPopupPage = nameof(LargeNotificationPopupPage);
        public const string LargeNotificationPopupPageTitleLabel = nameof(LargeNotificationPopupPageTitleLabel);
        public const string LargeNotificationPopupPageMessageLabel = nameof(LargeNotificationPopupPageMessageLabel);
        public const string LargeNotificationPopupPageCancelButton = nameof(LargeNotificationPopupPageCancelButton);

        // Dialog Alert Page
        public const string PopupDialogAlertPage = nameof(PopupDialogAlertPage);
        /// <summary>
        /// The alert constants begin with "PopupDialog" but not with "PopupDialogPage", because
        /// "Alert" comes before "Page". A prefix match on "PopupDialogPage" therefore selects the
        /// dialog page's controls without the alert's.
        /// </summary>
        public const string PopupDialogAlertPageTitleLabel = nameof(PopupDialogAlertPageTitleLabel);
        public const string PopupDialogAlertPageMessageLabel = nameof(PopupDialogAlertPageMessageLabel);
        public const string PopupDialogAlertPageCancelButton = nameof(PopupDialogAlertPageCancelButton);

        // Full Screen Image Carousel page
        public const string FullScreenImageCarouselPage = nameof(FullScreenImageCarouselPage);
        /// <summary>
        /// The carousel constants leave out Page after the carousel name, so their values run
        /// straight from "FullScreenImageCarousel" into the control name.
        /// </summary>
        public const string FullScreenImageCarouselAddressHeaderLabel = nameof(FullScreenImageCarouselAddressHeaderLabel);
        public const string FullScreenImageCarouselFavoriteButton = nameof(FullScreenImageCarouselFavoriteButton);
        public const string FullScreenImageCarouselCloseButton = nameof(FullScreenImageCarouselCloseButton);
        public const string FullScreenImageCarouselBedroomsLabel = nameof(FullScreenImageCarouselBedroomsLabel);
        public const string FullScreenImageCarouselBathroomsLabel = nameof(FullScreenImageCarouselBathroomsLabel);
        /// <summary>
        /// The carousel's bedroom, bathroom and square-footage labels have their own values,
        /// distinct from the ListingViewCell and DispositionDetails constants for the same facts.
        /// </summary>
        public const string FullScreenImageCarouselSquareFootageLabel = nameof(FullScreenImageCarouselSquareFootageLabel);

        // Verify Identification Page
        public const string VerifyIdentificationPage = nameof(VerifyIdentificationPage);
        /// <summary>
        /// The front and rear ID uploads are separate grids, UploadIdGrid and UploadIdRearGrid,
        /// while the selfie constant has no Grid suffix.
        /// </summary>
        public const string VerifyIdentificationPageTitle = nameof(VerifyIdentificationPageTitle);
        public const string VerifyIdentificationPageDirections = nameof(VerifyIdentificationPageDirections);
        public const string VerifyIdentificationPageEntriesContainer = nameof(VerifyIdentificationPageEntriesContainer);
        public const string VerifyIdentificationPageUploadIdGrid = nameof(VerifyIdentificationPageUploadIdGrid);
        public const string VerifyIdentificationPageUploadIdRearGrid = nameof(VerifyIdentificationPageUploadIdRearGrid);
        public const string VerifyIdentificationPageUploadSelfie = nameof(VerifyIdentificationPageUploadSelfie);
        /// <summary>
        /// VerifyIdentificationPageHavingTroubleButton and InstantAccessPageHavingTroubleButton
        /// share the HavingTroubleButton ending under different page prefixes.
        /// </summary>
        public const string VerifyIdentificationPageHavingTroubleButton = nameof(VerifyIdentificationPageHavingTroubleButton);

        // Verify Identification Page 
        public const string VerifyIdentificationStepModalPage = nameof(VerifyIdentificationStepModalPage);

        //Verification Step Page
        public const string VerificationStepPage = nameof(VerificationStepPage);
        /// <summary>
        /// VerificationStepPage and VerifyIdentificationStepModalPage use different stems,
        /// Verification and VerifyIdentification, so their values share no prefix beyond "Verif".
        /// </summary>
        public const string VerificationStepPageTitle = nameof(VerificationStepPageTitle);
        public const string VerificationStepPageImage = nameof(VerificationStepPageImage);
        public const string VerificationStepPageButton = nameof(VerificationStepPageButton);

        // Instant Access Success Popup Page
        public const string InstantAccessSuccessPopupPage = nameof(InstantAccessSuccessPopupPage);
        /// <summary>
        /// The instant access success popup follows the same title, message and cancel pattern as
        /// LargeNotificationPopupPage, under its own prefix.
        /// </summary>
        public const string InstantAccessSuccessPopupPageTitleLabel = nameof(InstantAccessSuccessPopupPageTitleLabel);
        public const string InstantAccessSuccessPopupPageMessageLabel = nameof(InstantAccessSuccessPopupPageMessageLabel);
        public const string InstantAccessSuccessPopupPageCancelButton = nameof(InstantAccessSuccessPopupPageCancelButton);

        // Showing feedback missing modal
        public const string ShowingFeedbackMissingModalPage = nameof(ShowingFeedbackMissingModalPage);
        /// <summary>
        /// The missing-feedback modal names its body Text rather than MessageLabel, and one of its
        /// buttons Go rather than Action.
        /// </summary>
        public const string ShowingFeedbackMissingModalPageText = nameof(ShowingFeedbackMissingModalPageText);
        public const string ShowingFeedbackMissingModalPageGoButton = nameof(ShowingFeedbackMissingModalPageGoButton);
        public const string ShowingFeedbackMissingModalPageCancelButton = nameof(ShowingFeedbackMissingModalPageCancelButton);

        //Agent Instant Access Modal Entry(AIAM)
        public const string AgentInstantAccessModalPage = nameof(AgentInstantAccessModalPage);
        /// <summary>
        /// AgentInstantAccessModalPageCheckbox and UserSafetyModalPageCheckbox are the two modal
        /// checkbox constants, both spelled Checkbox.
        /// </summary>
        public const string AgentInstantAccessModalPageMessage = nameof(AgentInstantAccessModalPageMessage);
        public const string AgentInstantAccessModalPageCloseButton = nameof(AgentInstantAccessModalPageCloseButton);
        public const string AgentInstantAccessModalPageCheckbox = nameof(AgentInstantAccessModalPageCheckbox);

        //Feedback Notification Modal Page
        public const string FeedbackNotificationModalPage = nameof(FeedbackNotificationModalPage);
        public const string FeedbackNotificationModalPageTitleLabel = nameof(FeedbackNotificationModalPageTitleLabel);
        public const string FeedbackNotificationModalPageMessageLabel = nameof(FeedbackNotificationModalPageMessageLabel);
        /// <summary>
        /// The feedback notification modal has four button constants. KeepShowing and StopShowing
        /// form a pair that differs only in its first word.
        /// </summary>
        public const string FeedbackNotificationModalPageLeaveFeedbackButton = nameof(FeedbackNotificationModalPageLeaveFeedbackButton);
        public const string FeedbackNotificationModalPageCancelButton = nameof(FeedbackNotificationModalPageCancelButton);
        public const string FeedbackNotificationModalPageKeepShowingButton = nameof(FeedbackNotificationModalPageKeepShowingButton);
        public const string FeedbackNotificationModalPageStopShowingButton = nameof(FeedbackNotificationModalPageStopShowingButton);

        //User preferences page
        public const string UserPreferencesPage = nameof(UserPreferencesPage);
        /// <summary>
        /// Each user-preference toggle embeds the name of a dialog defined in this class:
        /// UserSafetyModal, AgentInstantAccessModal or FeedbackNotificationPopup. The third says
        /// Popup, while the page constant is FeedbackNotificationModalPage.
        /// </summary>
        public const string UserPreferencesPageUserSafetyModalToggle = nameof(UserPreferencesPageUserSafetyModalToggle);
        public const string UserPreferencesPageAgentInstantAccessModalToggle = nameof(UserPreferencesPageAgentInstantAccessModalToggle);
        public const string UserPreferencesPageFeedbackNotificationPopupToggle = nameof(UserPreferencesPageFeedbackNotificationPopupToggle);
        
        //Buyer Interest Modal Page
        public const string BuyerInterestModalPage = nameof(BuyerInterestModalPage);
        /// <summary>
        /// The buyer interest and request offer modals each define a close button and one action
        /// button. Their close constants differ only in the page prefix.
        /// </summary>
        public const string BuyerInterestModalPageCloseButton = nameof(BuyerInterestModalPageCloseButton);
        public const string BuyerInterestModalPageLearnMoreButton = nameof(BuyerInterestModalPageLearnMoreButton);

        // Request Offer Modal Page
        public const string RequestOfferModalPage = nameof(RequestOfferModalPage);
        public const string RequestOfferModalPageCloseButton = nameof(RequestOfferModalPageCloseButton);
        /// <summary>
        /// RequestOfferModalPageRequestOfferButton repeats RequestOffer, once in the page prefix
        /// and once in the button name.
        /// </summary>
        public const string RequestOfferModalPageRequestOfferButton = nameof(RequestOfferModalPageRequestOfferButton);

        // Portal Connection Modal Page
        public const string PortalConnectionModalPage = nameof(PortalConnectionModalPage);
        public const string PortalConnectionModalPageCloseButton = nameof(RequestOfferModalPageCloseButton);
        /// <summary>
        /// PortalConnectionModalPageVisitPortalButton is the only constant naming a Visit action.
        /// The SavedHomesPage, SavedSearchesPage and MyLanvilioPage constants after it each stand
        /// alone, with no control constants.
        /// </summary>
        public const string PortalConnectionModalPageVisitPortalButton = nameof(PortalConnectionModalPageVisitPortalButton);

        //Saved Homes Page
        public const string SavedHomesPage = nameof(SavedHomesPage);

        //Saved Searches Page
        public const string SavedSearchesPage = nameof(SavedSearchesPage);

        //Authenticated User Landing Page
        public const string MyLanvilioPage = nameof(MyLanvilioPage);
    }

}
