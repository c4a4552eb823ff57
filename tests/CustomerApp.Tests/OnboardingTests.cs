/*
 * Drives a fresh phone through onboarding by tapping visible text and automation ids. It accepts
 * the terms and location, swaps Phoenix for the first listed market, signs in and backs out of the
 * identity check, declines instant access and finishes on the search tab. It then restarts the app
 * on the same phone and reads the container's preferences to check that the chosen market
 * survived.
 */
using CustomerApp.Common.Helpers;
using FreshMvvmExtended;
using Xunit;

namespace CustomerApp.Tests
{
    /// <summary>
    /// J1: onboarding, from the welcome to the tabs.
    /// </summary>
    public class OnboardingTests : PhoneTest
    {
        [Fact]
        public void Onboarding_EndsOnTheTabs_AndTheChosenMarketIsKeptAcrossARestart()
        {
            StartApp();
            Phone.Tap("OnboardingPageGetStartedButton");
            Phone.Tap("I Agree");
            Phone.Tap("OnboardingPageGeolocationPermissionButton");
            Phone.WaitFor("Phoenix, AZ");
            Phone.Tap("Choose Another Market");
            Phone.WaitFor("Dallas, TX");
            // Index 0 picks the list's first row, which the final assertion expects to be the
            // market named dallas.
            Phone.Tap("OnboardingPageMarketsList", 0);

            // Signed in on the full log-in page, then backed out of the identity check: the
            // instant-access step offers Continue.
            Phone.Tap("OnboardingPageLogInButton");
            Phone.Type("UsernameEntry", "buyer@example.com");
            Phone.Type("Password", "Password1!");
            Phone.Tap("LoginButton");
            Phone.WaitFor("VerifyIdentificationInfoPage");
            Settle();
            Phone.Back();
            Phone.Back();
            Phone.WaitFor("OnboardingPageInstantAccessContinueButton");
            Settle();

            Phone.Tap("OnboardingPageInstantAccessNevermindButton");
            Phone.WaitFor("Dallas, TX");
            Phone.Tap("OnboardingPageFinish");
            Phone.WaitFor("SearchPage");
            Settle();

            // A second StartApp is a restart on the same phone, so the data folder holding the
            // preferences is kept.
            StartApp();
            Phone.WaitFor("SearchPage");
            Assert.Equal("dallas", FreshIOC.Container.Resolve<IPreferences>().CurrentMarket.Name);
        }
    }
}
