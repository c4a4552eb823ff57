/*
 * Supplies the app's fixed settings: service endpoints built on one base host, web page links,
 * keys for outside services and a few names. ApiUrl is read from the process environment on every
 * access, and each endpoint getter rebuilds its string from it, so a change to the variable shows
 * up on the next read. The data-integrity address and the two Instabug keys pick their value
 * through IsProduction, while the site URLs and map keys have a single value each.
 */
using System;
namespace CustomerApp.Helpers
{
    public static class ApiHelper
    {
        /// <summary>
        /// Kept as a const, so its value is compiled into every caller that reads it.
        /// </summary>
        public const string ClientId = "OPMobile";
        private const string dataIntegrityEmail_Dev = "tester@customerapp.example";
        private const string dataIntegrityEmail_Prod = "data-integrity@customerapp.example";

        /// <summary>
        /// Compares two string literals with case ignored; as written they match, so it yields true
        /// and every getter that tests it takes its production branch.
        /// </summary>
        public static bool IsProduction
        {
            get
            {
                return "PROD".Equals("prod", StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// The ?? replaces only a missing variable: an empty value is used as is, which turns every
        /// endpoint below into a path with no host, such as /api/customer/v2.
        /// </summary>
        private static string ApiUrl
        {
            get
            {
                // CUSTOMERAPP_API_URL points the app at another host, such as a local stand-in.
                return Environment.GetEnvironmentVariable("CUSTOMERAPP_API_URL") ?? "https://api.customerapp.example";
            }
        }

        public static string CustomerAuthEndpoint
        {
            get
            {
                return $"{ApiUrl}/api/customer-auth/v2";
            }
        }

        public static string CustomerApiEndpoint
        {
            get
            {
                return $"{ApiUrl}/api/customer/v2";
            }
        }

        public static string CustomerListingsEndpoint
        {
            get
            {
                return $"{ApiUrl}/api/listings/v1";
            }
        }

        /// <summary>
        /// This and FormsApiEndpoint end in a slash while the other endpoints do not, so a caller
        /// appending a relative path adds a separator only for the others.
        /// </summary>
        public static string OpportunitiesEndpoint
        {
            get
            {
                return $"{ApiUrl}/api/v1/";
            }
        }

        public static string FormsApiEndpoint
        {
            get
            {
                return $"{ApiUrl}/api/forms/v1/";
            }
        }

        private static string EmailUrl
        {
            get
            {
                // NavigationService.ProcessDeepLink knows reset-password and verify-email links
                // by a word its patterns look for in the URL; this host carries that word.
                return $"https://www.lanvilio.customerapp.example";
            }
        }

        public static string EmailResetPassword
        {
            get
            {
                return $"{EmailUrl}/reset-password";
            }
        }

        public static string EmailSuccessUrl
        {
            get
            {
                return $"{EmailUrl}/verify-email";
            }
        }

        /// <summary>
        /// Same verify-email page as EmailSuccessUrl with a message query added, which is what
        /// tells the two outcomes apart.
        /// </summary>
        public static string EmailFailureUrl
        {
            get
            {
                return $"{EmailUrl}/verify-email?message=Error verifying email";
            }
        }

        /// <summary>
        /// Chooses between the two private addresses declared at the top by IsProduction.
        /// </summary>
        public static string DataIntegrityEmail
        {
            get
            {
                if(!IsProduction)
                {
                    return dataIntegrityEmail_Dev;
                }
                else
                {
                    return dataIntegrityEmail_Prod;
                }
            }
        }
        /// <summary>
        /// Built on BuySiteUrl, a fixed host declared below, so CUSTOMERAPP_API_URL has no effect
        /// on it; the same holds for RequestOfferUrl and SellSiteUrl.
        /// </summary>
        public static string BuyerInterestUrl
        {
            get
            {
                return $"{BuySiteUrl}/interest";
            }
        }

        /// <summary>
        /// Adds FromMobileApp=true to the query of the sell site's request-offer page.
        /// </summary>
        public static string RequestOfferUrl
        {
            get
            {
                return $"{SellSiteUrl}/request-offer?FromMobileApp=true";
            }
        }

        public static string GoogleMapsApiKeyiOS
        {
            get
            {
                return "<google-maps-api-key>";
            }
        }

        public static string GooglePlacesApiKey
        {
            get
            {
                return "<google-places-api-key>";
            }
        }

        public static string BuySiteUrl
        {
            get
            {
                return "https://buy.customerapp.example";
            }
        }

        public static string SellSiteUrl
        {
            get
            {
                return "https://sell.customerapp.example";
            }
        }

        public static string PortalSiteUrl
        {
            get
            {
                return "https://portal.customerapp.example";
            }
        }
        /// <summary>
        /// Dev or prod key chosen by IsProduction, in the same way as AndroidInstabugKey and
        /// DataIntegrityEmail.
        /// </summary>
        public static string IOSInstabugKey
        {
            get
            {
                if (!IsProduction)
                {
                    return "<instabug-ios-dev-key>";
                }
                else
                {
                    return "<instabug-ios-prod-key>";
                }
            }
        }
        public static string AndroidInstabugKey
        {
            get
            {
                if (!IsProduction)
                {
                    return "<instabug-android-dev-key>";
                }
                else
                {
                    return "<instabug-android-prod-key>";
                }
            }
        }
        public static string PackageName
        {
            get
            {
                return "com.lanvilio.mobile";
            }
        }
    }
}
