/*
 * Onboarding steps numbered in declaration order, from Intro = 0 to SelectedLocation = 6.
 */
namespace CustomerApp.Common.Models.Enums
{
    public enum OnboardingSteps
    {
        Intro,
        TermsAndConditions,
        LookingForHome,
        LocationDetected,
        MarketLocations,
        InstantAccessInfo,
        SelectedLocation
    }
}
