/*
 * Holds page identifiers, some as display texts with spaces and others produced by nameof.
 */
using System.Diagnostics.CodeAnalysis;

namespace CustomerApp.Common.Constants
{
    [ExcludeFromCodeCoverage]
    public static class PageConstants
    {
        /// <summary>
        /// These two values contain spaces and are not identifiers, unlike the nameof entries
        /// below.
        /// </summary>
        public const string SignUp = "Sign Up";
        public const string Login = "Log In";

        public const string Onboarding = nameof(Onboarding);
        public const string ListingView = nameof(ListingView);
        public const string Cancel = nameof(Cancel);
    }
}
