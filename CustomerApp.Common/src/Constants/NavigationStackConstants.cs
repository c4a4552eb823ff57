/*
 * Names the separate navigation stacks the app switches between, namely login, main, terms and
 * onboarding. Each value equals its identifier.
 */
using System.Diagnostics.CodeAnalysis;

namespace CustomerApp.Common.Constants
{
    [ExcludeFromCodeCoverage]
    public static class NavigationStackConstants
    {
        public const string LoginNavStack = nameof(LoginNavStack);
        public const string MainNavStack = nameof(MainNavStack);
        public const string TermsNavStack = nameof(TermsNavStack);
        public const string OnboardingStack = nameof(OnboardingStack);
    }
}
