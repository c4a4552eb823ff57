/*
 * Exercises instant access, the identity check, tour feedback and the toured-homes list end to end
 * through the phone. Each test starts either from the tabs or from onboarding, on a fresh phone
 * and a reset backend. Helpers open a listing by deep link, record a tour straight through the
 * showings service on the main thread, answer feedback questions through the action sheet, and
 * sign in from the account tab. Assertions read the screen's items, the phone's Opened log of
 * external launches, and the showings service's stored records.
 */
using System;
using System.Linq;
using CustomerApp.Common.Helpers;
using CustomerApp.Common.Interfaces;
using CustomerApp.Common.Models.Enums;
using CustomerApp.Services;
using FreshMvvmExtended;
using Xunit;

namespace CustomerApp.Tests
{
    /// <summary>
    /// J20-J22, J24: instant access from a home's details, the identity check with photos, tour
    /// feedback and the homes toured.
    /// </summary>
    public class ToursTests : PhoneTest
    {
        // Seeded listings: op-1001 and op-1005 allow instant access, op-1002 does not.
        const string Roosevelt = "6090 E Roosevelt St";
        const string Central = "7452 N Central Ave";
        const string TourBooking = "/visitor/schedule-tour/date-time?tourPropertyId=";

        /// <summary>
        /// Resolved from the static container on each access rather than cached, so every use goes
        /// through whatever the container holds at that moment.
        /// </summary>
        static IShowingsService Showings => FreshIOC.Container.Resolve<IShowingsService>();

        void OpenHome(string id)
        {
            // Waiting for the address label confirms that the details page is showing, and Settle
            // lets its loads finish before the caller inspects it.
            Phone.Link($"https://buy.homes.example/homes/{id}/x");
            Phone.WaitFor("DispositionDetailsPageAddressCardStreetAddress");
            Settle();
        }

        /// <summary>
        /// Records a tour as the only code that writes one does (the in-app unlock screen): the
        /// showing is created from the listing's summary, then confirmed by "I'm in".
        /// </summary>
        void RecordTour(string listingId, string instantAccessKey)
        {
            // InvokeAsync yields a task of the repository's task, so the first Result waits for
            // the main-thread call and the second for the lookup itself; Value then takes the
            // listing out of the lookup's result.
            var listing = Phone.MainThread.InvokeAsync(() => FreshIOC.Container.Resolve<IListingRepository>().GetListingById(listingId)).Result.Result.Value;
            // Each step is awaited with Wait inside its own main-thread call, so the showing
            // exists before the status update targets it by the same key.
            Phone.MainThread.Invoke(() => Showings.CreateShowing(instantAccessKey, listing.ToListingSummary()).Wait());
            Phone.MainThread.Invoke(() => Showings.UpdateShowingStatus(instantAccessKey, ShowingStatus.Confirmed).Wait());
        }

        /// <summary>Picks option <paramref name="index"/> of the first feedback question still unanswered.</summary>
        void Answer(int index)
        {
            // The action sheet opened by the placeholder lists the options, and the index picks a
            // row of that list.
            Phone.Tap("Select One");
            Phone.WaitFor("ActionSheetPage");
            Phone.Tap("list", index);
            Settle();
        }

        void SignInOnAccountTab()
        {
            Phone.Tab(3);
            Phone.Tap("AccountOverviewPageLoginButton");
            Phone.WaitFor("LoginModalPage");
            Phone.Type("Email", "buyer@example.com");
            Phone.Type("Password", "Password1!");
            Phone.Tap("Sign In");
            // Waiting for the showings-history entry tells the helper that the overview has
            // reloaded after sign-in.
            Phone.WaitFor("AccountOverviewPageShowingsHistory");
            Settle();
        }

        [Fact]
        public void J20_InstantAccessOnTheDetails_OpensTheTourBookingPage()
        {
            StartOnTabs();
            OpenHome("op-1001");
            Phone.Tap("DispositionDetailsInstantAccessButton");
            Settle();
            // Exactly one external launch is expected; each entry in Opened is a kind prefix
            // followed by its target.
            var opened = Assert.Single(Phone.Opened);
            Assert.StartsWith("external browser: https://", opened);
            // IndexOf > 0 requires the booking path after the host, and the EndsWith check
            // requires something after the equals sign, so the tour property id is not empty.
            Assert.True(opened.IndexOf(TourBooking, StringComparison.Ordinal) > 0 && !opened.EndsWith(TourBooking), opened);
        }

        [Fact]
        public void J20_TheButtonNeedsTheSettingAndAListingThatAllowsIt()
        {
            StartOnTabs();
            OpenHome("op-1002");
            // op-1002 does not allow instant access, so its details show no button even though the
            // setting is on.
            Assert.DoesNotContain(Phone.Screen().Items, i => i.AutomationId == "DispositionDetailsInstantAccessButton");

            OpenHome("op-1001");
            Assert.Contains(Phone.Screen().Items, i => i.AutomationId == "DispositionDetailsInstantAccessButton");
            // The backend's settings turn it off (as a later settings load writes them).
            Phone.MainThread.Invoke(() => FreshIOC.Container.Resolve<ISettingsService>().InstantAccessEnabled = false);
            Settle();
            Assert.DoesNotContain(Phone.Screen().Items, i => i.AutomationId == "DispositionDetailsInstantAccessButton");
        }

        [Fact]
        public void J20_AnAgentSeesTheAgentPopupFirst_UntilTurnedOff_AndAFailureShowsNotAvailable()
        {
            StartOnTabs();
            SignInOnAccountTab();
            Phone.Tap("AccountSettingsPageUpdateProfile");
            Phone.WaitFor("UpdateProfilePageIsAgentCheckbox");
            Settle();
            // Marking the profile as an agent with an id and saving it shows the agent popup at
            // once; closing it here leaves the popup still turned on for the details flow.
            Phone.Tap("UpdateProfilePageIsAgentCheckbox");
            Phone.Type("UpdateProfilePageAgentIdEntry", "AG-77");
            Phone.Tap("UpdateProfilePageSaveButton");
            Phone.WaitFor("AgentInstantAccessModalPage");
            Phone.Tap("AgentInstantAccessModalPageCloseButton");
            Settle();

            OpenHome("op-1001");
            Phone.Tap("DispositionDetailsInstantAccessButton");
            // While the popup is still on, the button shows the popup instead of opening the
            // browser, which the empty Opened log confirms.
            Phone.WaitFor("AgentInstantAccessModalPageCheckbox");
            Assert.Empty(Phone.Opened);
            // Checking the box turns the popup off, and closing it then opens the booking page.
            Phone.Tap("AgentInstantAccessModalPageCheckbox");
            Phone.Tap("AgentInstantAccessModalPageCloseButton");
            Settle();
            Assert.Contains(TourBooking, Assert.Single(Phone.Opened));

            // With the popup off, this tap opens the browser directly, making two launches.
            Phone.Tap("DispositionDetailsInstantAccessButton");
            Settle();
            Assert.Equal(2, Phone.Opened.Count);

            // With the browser set to none the launch fails, so the not-available message shows
            // and Opened stays at two; finally clears the variable even if the wait fails.
            Environment.SetEnvironmentVariable("CONSOLEDEVICE_BROWSER", "none");
            try
            {
                Phone.Tap("DispositionDetailsInstantAccessButton");
                Phone.WaitFor("Instant Access Not Available");
                Assert.Equal(2, Phone.Opened.Count);
            }
            finally
            {
                Environment.SetEnvironmentVariable("CONSOLEDEVICE_BROWSER", null);
            }
        }

        /// <summary>
        /// Keeps Phoenix and continues, which leaves a fresh phone on onboarding's instant-access
        /// step.
        /// </summary>
        void GoToOnboardingInstantAccess()
        {
            StartApp();
            Phone.Tap("OnboardingPageGetStartedButton");
            Phone.Tap("I Agree");
            Phone.Tap("OnboardingPageGeolocationPermissionButton");
            Phone.WaitFor("Phoenix, AZ");
            Phone.Tap("Continue");
            Phone.WaitFor("OnboardingPageLogInButton");
        }

        /// <summary>
        /// Three Next taps move past the info slides to the first verification step; the Settle
        /// calls let each page finish loading before it is tapped.
        /// </summary>
        void PassTheInfoSlides()
        {
            Phone.WaitFor("VerifyIdentificationInfoPage");
            Settle();
            Phone.Tap("Next");
            Phone.Tap("Next");
            Phone.Tap("Next");
            Phone.WaitFor("VerificationStepPageButton");
            Settle();
        }

        /// <summary>
        /// Continue opens the next step's popup; its button takes and uploads the photo, and the
        /// upload's answer shows.
        /// </summary>
        void TakeNextPhoto()
        {
            Phone.Tap("VerificationStepPageButton");
            Phone.WaitFor("VerifyIdentificationStepModalPage");
            Phone.Tap("Take photo");
            Phone.WaitFor("Photo uploaded!");
            // Waiting for the step button again after the upload message makes sure the popup has
            // closed before the next call taps it.
            Phone.WaitFor("VerificationStepPageButton");
        }

        [Fact]
        public void J21_OnboardingLogIn_VerifiesTheLicenceAndSelfie_ThenOpensTheTabs()
        {
            GoToOnboardingInstantAccess();
            Phone.Tap("OnboardingPageLogInButton");
            Phone.Type("UsernameEntry", "buyer@example.com");
            Phone.Type("Password", "Password1!");
            Phone.Tap("LoginButton");
            PassTheInfoSlides();

            TakeNextPhoto();
            TakeNextPhoto();
            TakeNextPhoto();
            // Each photo launches the camera once, so the three steps leave three camera entries
            // in Opened; the step button's next tap finishes verification and lands on the search
            // page.
            Assert.Equal(3, Phone.Opened.Count(o => o.StartsWith("camera: ")));
            Phone.Tap("VerificationStepPageButton");
            Phone.WaitFor("SearchPage");
            Settle();
        }

        [Fact]
        public void J21_ARefusedPhotoShowsTheSettingsFriendlyError_TheStepStaysOpen_AndHelpCalls()
        {
            GoToOnboardingInstantAccess();
            // Signing up with a new account reaches the same info slides as logging in does.
            Phone.Tap("OnboardingPageSignUpButton");
            Phone.Type("FirstName", "Tina");
            Phone.Type("LastName", "Tour");
            Phone.Type("PhoneNumber", "6025550142");
            Phone.Type("EmailAddress", "tina@example.com");
            Phone.Type("Password", "Password1!");
            Phone.Tap("SignupButton");
            PassTheInfoSlides();

            // An empty file given as the camera's image makes the photo unreadable, so the
            // settings-friendly error shows instead of an upload.
            var empty = System.IO.Path.Combine(DataFolder, "empty.jpg");
            System.IO.File.WriteAllBytes(empty, Array.Empty<byte>());
            Environment.SetEnvironmentVariable("CONSOLEDEVICE_IMAGE", empty);
            try
            {
                Phone.Tap("VerificationStepPageButton");
                Phone.WaitFor("VerifyIdentificationStepModalPage");
                Phone.Tap("Take photo");
                Phone.WaitFor("We could not read that photo. Please take it again.");
            }
            finally
            {
                Environment.SetEnvironmentVariable("CONSOLEDEVICE_IMAGE", null);
            }

            Phone.Tap("OK");
            Phone.Tap("VerifyIdentificationPageHavingTroubleButton");
            Phone.Tap("Call");
            Settle();
            // After the error is dismissed, the help button's Call option must launch the dialler.
            Assert.Contains("dialler: 18005550100", Phone.Opened);

            // The licence front is still the step to take.
            Phone.Tap("VerificationStepPageButton");
            // WaitFor returns the screen it found, so its items are checked for the licence-front
            // prompt, showing that the failed step did not advance.
            Assert.Contains(Phone.WaitFor("VerifyIdentificationStepModalPage").Items, i => i.Text.Contains("front of your driver's license"));
        }

        [Fact]
        public void J22_FeedbackFromTheLink_IsSent_ThoughThePhoneHoldsNoTour()
        {
            StartOnTabs();
            SignInOnAccountTab();

            // The link carries the listing and the showing key, but this phone has recorded no
            // showing for that key, yet the submission must still succeed.
            Phone.Link("https://buy.homes.example/op-1001/feedback/key-1");
            Phone.WaitFor(Roosevelt);
            Settle();
            Answer(1);
            Answer(2);
            Answer(3);
            Phone.Type("FeedbackPageMessageEditor", "Lovely yard");
            Phone.Tap("FeedbackPageSubmitButton");
            Phone.WaitFor("Thanks for your feedback!");
            Settle();

            Assert.DoesNotContain(Phone.Screen().Items, i => i.AutomationId == "FeedbackPageSubmitButton");
            // Null shows that the feedback went to the backend without creating a local showing
            // record.
            Assert.Null(Showings.GetShowingByKey("key-1"));
        }

        [Fact]
        public void J22_FromTheDetails_FeedbackIsAskedForUntilGiven()
        {
            StartOnTabs();
            SignInOnAccountTab();
            // A recorded tour without feedback makes the details page ask for it.
            RecordTour("op-1005", "key-2");

            OpenHome("op-1005");
            Phone.WaitFor("Tell us what you thought of it.");
            // The history card's label opens the feedback page for that tour, whose header shows
            // the street address.
            Phone.Tap("DispositionDetailsPageShowingHistoryCardLabel");
            Phone.WaitFor(Central);
            Settle();
            Answer(2);
            Answer(2);
            Answer(1);
            Phone.Tap("FeedbackPageSubmitButton");
            Phone.WaitFor("DispositionDetailsPageShowingHistoryCardLabel");
            Settle();

            Assert.DoesNotContain("Tell us what you thought of it.", Phone.Screen().ToString());
            var feedback = Showings.GetShowingByKey("key-2").Feedback;
            // The stored showing must hold all three answers, compared as one tuple.
            Assert.Equal((Ratings.Good, Ratings.Good, HomeInterests.Interested),
                (feedback.Experience.Value, feedback.Cleanliness.Value, feedback.Interest.Value));
        }

        [Fact]
        public void J22_FeedbackIsRefused_WithoutAllThreeAnswers_OrWhenTheBackendRefusesIt()
        {
            StartOnTabs();
            // The tour is recorded without signing in, so the showing exists locally but the
            // backend will refuse its feedback.
            RecordTour("op-1001", "key-1");
            Phone.Link("https://buy.homes.example/op-1001/feedback/key-1");
            Phone.WaitFor(Roosevelt);
            Settle();
            Answer(1);
            Answer(1);
            // With two answers out of three, the app refuses to submit and keeps the page open.
            Phone.Tap("FeedbackPageSubmitButton");
            Phone.WaitFor("Please answer all required questions.");
            Phone.WaitFor("FeedbackPageSubmitButton");

            // Signed out, the backend refuses it.
            Answer(1);
            Phone.Tap("FeedbackPageSubmitButton");
            // The longer 30-second wait leaves time for the refused request to return before the
            // error shows.
            Phone.WaitFor("Something went wrong while trying to submit your feedback.", TimeSpan.FromSeconds(30));
            Phone.Tap("OK");
            Settle();
            Assert.Contains(Phone.Screen().Items, i => i.AutomationId == "FeedbackPageSubmitButton");
            // The refusal leaves the local showing with no feedback stored.
            Assert.Null(Showings.GetShowingByKey("key-1").Feedback);
        }

        [Fact]
        public void J24_TouredHomesListTheAppsShowings_NewestFirst_AndOpenAHome_NoneShowsTheEmptyNote()
        {
            StartOnTabs();
            SignInOnAccountTab();
            Phone.Tap("AccountOverviewPageShowingsHistory");
            // Before any tour is recorded, the history page shows its empty note.
            Phone.WaitFor("You have not toured any homes yet.");
            RecordTour("op-1001", "key-1");
            RecordTour("op-1005", "key-2");

            // The record outlives a restart.
            StartApp();
            Phone.Tab(3);
            Phone.Tap("AccountOverviewPageShowingsHistory");
            var screen = Phone.WaitFor("ShowingsHistoryPageList");
            // Filtering to the two addresses and comparing them in order checks newest first:
            // op-1005 was recorded last, so Central comes before Roosevelt.
            Assert.Equal(new[] { Central, Roosevelt }, screen.Items.Where(i => i.Text == Central || i.Text == Roosevelt).Select(i => i.Text));

            // Row 1 is the older tour, and the last assertion confirms that its details page shows
            // Roosevelt.
            Phone.Tap("ShowingsHistoryPageList", 1);
            Phone.WaitFor("DispositionDetailsPageAddressCardStreetAddress");
            Settle();
            Assert.Contains(Phone.Screen().Items, i => i.AutomationId == "DispositionDetailsPageAddressCardStreetAddress" && i.Text == Roosevelt);
        }
    }
}
