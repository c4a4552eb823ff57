/*
 * Holds fixed app settings: the app id, contact numbers and web links, instant-access distance
 * limits, and the property-type code lists and display keys used by filters.
 */
using System.Diagnostics.CodeAnalysis;

namespace CustomerApp.Common.Constants
{
    [ExcludeFromCodeCoverage]
    public static class AppConstants
    {
        public const string AppID = "com.example.mobile";
        public const int IOSAppID = 0;

        public const string LanvilioHomeLoansUrl = "https://www.homeloans.example/";
        public const string LanvilioHomeLoansEmailAddress = "info@homeloans.example";
        /// <summary>
        /// Phone constants come in two forms: bare digits for dialing and dashed strings for
        /// display. OPPhonePrimary also carries a leading + and the country code.
        /// </summary>
        public const string LanvilioHomeLoansPhoneNumber = "18885550100";
        public const string OPDispositionsContactPhone = "18005550101";
        public const string OPDispositionsContactPhoneFormatted = "800-555-0101";
        /// <summary>
        /// The URL ends with an empty tourPropertyId= query parameter, so a property id must be
        /// appended to make a complete link.
        /// </summary>
        public const string UtourHomesUrl = "https://tenant.utourhomes.example/visitor/schedule-tour/date-time?tourPropertyId=";
        public const string PrivacyPolicy = "https://www.company.example/privacy-policy";
        public const string TermsOfUse = "https://www.company.example/terms-of-use";
        public const string OPPhonePrimary = "+18445550102";
        public const string OPPhonePrimaryFormatted = "844-555-0102";
        public const string OPEmailPrimary = "info@company.example";
        public const string OPFacebookUrl = "https://www.facebook.com/examplecompany";
        public const string OPTwitterUrl = "https://www.twitter.com/examplecompany";
        public const string OPLinkedinUrl = "https://www.linkedin.com/company/examplecompany";
        public const string OPInstagramUrl = "https://instagram.com/examplecompany";
        public const string AppleSafetyApps = "https://search.itunes.apple.com/WebObjects/MZSearch.woa/wa/search?media=software&term=Personal+Safety+Apps";
        public const string DroidSafetyApps = "https://play.google.com/store/search?q=Personal%20Safety%20App&c=apps&hl=en";
        public const string OPSafetyBlog = "https://blog.company.example/safety-tips-self-touring-homes/";
        public const string CovidWebpage = "https://www.coronavirus.gov";

        //Instant access
        public const string InstantAccessLearnMoreUrl = "https://www.company.example/instant-access/";
        /// <summary>
        /// Each distance limit has a _DEV variant. For proximity it is 24000 m against 8000 m,
        /// three times larger; for the code distance it is 12000 m against 400 m, thirty times
        /// larger.
        /// </summary>
        public const double MaximumInstantAccessProximityDistanceMeters_DEV = 24000;
        public const double MaximumInstantAccessProximityDistanceMeters = 8000; //5 miles
        public const double MaximumInstantAccessCodeDistanceMeters_DEV = 12000;
        public const double MaximumInstantAccessCodeDistanceMeters = 400;  // ~ .25 miles
        public const int IACountBeforeEmailVerificationRequired = 1;

        //Constants For Filters
        public const string SfdHomePropertyTypes = "SF-D,SFD";
        public const string CondoPropertyTypes = "Condo,PGH,THH";
        public const string TownhomePropertyTypes = "MIX,LSH,TTH,THH,TH";
        public const string ManufacturedHomePropertyTypes = "MMH, MIX, MPF";
        public const string MultiFamilyPropertyTypes = "GTH, MF, MPF";
        public const string ApartmentPropertyTypes = "ASF";
        /// <summary>
        /// This is comma-separated like the lists above, but its entries contain spaces, for
        /// example 1-Story with basement. Splitting on spaces would break them apart.
        /// </summary>
        public const string HousePlanSingleStoryOnly = "1.00,1-Story,1-Story with basement";
        public const string PropertyMapKeySingleFamily = "Single Family";
        public const string PropertyMapKeyMultiFamily = "Multi-Family";
        public const string PropertyMapKeyApartment = "Apartment";
        public const string PropertyMapKeyCondo = "Condominium/Co-ops";
        public const string PropertyMapKeyTownhouse = "Townhouse";
        public const string PropertyMapKeyManufactured = "Manufactured";
        public const string PropertyMapKeyAny = "Any";

        public const double DistanceEpsilon = .2;
    }
}
