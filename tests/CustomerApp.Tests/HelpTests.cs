/*
 * Covers the account tab's help actions and the legal links on the login and sign-up pages.
 * Effects are read from what the phone records. Text it prints goes to Output, and each target it
 * hands to the dialler, mail app or browser goes to the Opened list with a kind prefix.
 */
using System.IO;
using Xunit;

namespace CustomerApp.Tests
{
    /// <summary>
    /// J46-J48, J50: feedback and bug reports, rating the app, the ways to reach the company, and
    /// the privacy policy and terms.
    /// </summary>
    public class HelpTests : PhoneTest
    {
        [Fact]
        public void J46_FeedbackAndBugReportsReachThePlatformPart_WithTheSignedInUsersEmail()
        {
            // Output is swapped for a StringWriter to capture what the phone prints. It is
            // restored in finally, even if an assertion fails.
            var output = Phone.Output;
            var printed = new StringWriter();
            Phone.Output = printed;
            try
            {
                StartOnTabs();
                Phone.Tab(3);
                Phone.Tap("AccountSettingsPageGiveUsFeedback");
                Settle();
                // As a guest the email is empty, so the line ends right after "for " with the
                // writer's newline.
                Assert.Contains("phone opens feedback form for " + printed.NewLine, printed.ToString());

                SignIn();
                // Tab 0 and then tab 3 reopen the account page after signing in. Both actions must
                // then carry the user's email.
                Phone.Tab(0);
                Phone.Tab(3);
                Phone.Tap("AccountSettingsPageGiveUsFeedback");
                Phone.Tap("AccountSettingsPageReportABug");
                Settle();
                Assert.Contains("phone opens feedback form for buyer@example.com", printed.ToString());
                Assert.Contains("phone opens bug report for buyer@example.com", printed.ToString());
            }
            finally
            {
                Phone.Output = output;
            }
        }

        [Fact]
        public void J47_RateOurApp_OpensTheStorePage()
        {
            StartOnTabs();
            Phone.Tab(3);
            Phone.Tap("AccountSettingsPageRateOurApp");
            Settle();
            // Assert.Single also proves that nothing else was opened, such as a second store link.
            Assert.StartsWith("browser: https://play.google.com/store/apps/details?id=", Assert.Single(Phone.Opened));
        }

        [Fact]
        public void J48_ConnectWithUs_CallsMailsAndOpensEachSocialPage()
        {
            StartOnTabs();
            Phone.Tab(3);
            Phone.Tap("AccountOverviewPageConnectWithUs");
            Phone.WaitFor("ConnectWithUsPagePhoneButton");
            // Buttons are tapped in this order, and Assert.Collection checks one opened target for
            // each, in the same order.
            foreach (var button in new[] { "Phone", "Email", "Facebook", "Instagram", "LinkedIn", "Twitter" })
            {
                Phone.Tap($"ConnectWithUsPage{button}Button");
            }

            Settle();
            Assert.Collection(Phone.Opened,
                o => Assert.Equal("dialler: +15555550100", o),
                o => Assert.Equal("mail: mailto:info@contact.example", o),
                o => Assert.StartsWith("browser: https://www.facebook.com/", o),
                o => Assert.StartsWith("browser: https://instagram.com/", o),
                o => Assert.StartsWith("browser: https://www.linkedin.com/company/", o),
                o => Assert.StartsWith("browser: https://www.twitter.com/", o));
        }

        [Fact]
        public void J50_TheLogInAndSignUpFootersOpenThePrivacyPolicyAndTerms()
        {
            // Walks onboarding through its pages (terms, location, market) to reach the log-in and
            // sign-up buttons.
            StartApp();
            Phone.Tap("OnboardingPageGetStartedButton");
            Phone.Tap("I Agree");
            Phone.Tap("OnboardingPageGeolocationPermissionButton");
            Phone.WaitFor("Phoenix, AZ");
            Phone.Tap("Continue");
            Phone.Tap("OnboardingPageLogInButton");
            Phone.WaitFor("LoginPage");
            Phone.Tap("PrivacyPolicy_Label");
            Phone.Tap("TermsOfUse_Label");
            // Back returns to onboarding, where sign-up is reached.
            Phone.Back();
            Phone.Tap("OnboardingPageSignUpButton");
            Phone.WaitFor("SignupPage");
            Phone.Tap("PrivacyPolicy_Label");
            Phone.Tap("TermsOfUse_Label");
            Settle();

            var privacy = "browser: https://www.homeseller.example/privacy-policy";
            var terms = "browser: https://www.homeseller.example/terms-of-use";
            // Both footers open the same two links, recorded in tap order.
            Assert.Equal(new[] { privacy, terms, privacy, terms }, Phone.Opened);
        }
    }
}
