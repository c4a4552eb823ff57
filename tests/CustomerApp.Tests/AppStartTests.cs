/*
 * Checks start-up from end to end. A fresh phone shows onboarding. After the onboarding backdoor
 * runs with a market, a restart opens the search page, and tab 3 reaches the account overview.
 */
using Xunit;

namespace CustomerApp.Tests
{
    /// <summary>
    /// Issue 8: the app starts on the stand-in phone.
    /// </summary>
    public class AppStartTests : PhoneTest
    {
        [Fact]
        public void FreshPhoneShowsOnboarding_AStartAfterOnboardingShowsTheListingsTab()
        {
            StartApp();
            Phone.WaitFor("OnboardingPageGetStartedButton");

            Phone.MainThread.Invoke(() => App.HandleBypassOnboardingBackdoor(PhoenixMarketJson));
            StartApp();
            var screen = Phone.WaitFor("SearchPage");
            Assert.Contains(screen.Items, item => item.Kind == "tabs" && item.Text.Contains("0 Listings*"));

            Phone.Tab(3);
            Phone.WaitFor("AccountOverviewPage");
        }
    }
}
