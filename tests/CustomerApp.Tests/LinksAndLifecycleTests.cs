/*
 * Drives the simulated phone through a housing market change, the tour feedback reminder at start
 * and resume, app links and the UI-test backdoor methods, and each test begins with StartApp or
 * StartOnTabs. The helpers read state straight from the FreshIOC container (preferences, showings,
 * listing and filter repositories), so assertions can check stored values as well as the screen.
 * RecordTour creates a showing, backdates its request time and marks it Completed, which is the
 * state the reminder looks at on start or resume. ResumeApp puts a Settle after both sleep and
 * resume so background work ends before the next assertion. UI objects are only touched through
 * Phone.MainThread.
 */
using System;
using System.Linq;
using CustomerApp.Common.Helpers;
using CustomerApp.Common.Interfaces;
using CustomerApp.Common.Models;
using CustomerApp.Common.Models.Enums;
using CustomerApp.Helpers;
using CustomerApp.Services;
using FreshMvvmExtended;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xunit;

namespace CustomerApp.Tests
{
    /// <summary>
    /// J2 (changing the housing market), J23 (the tour feedback reminder at start and resume),
    /// J49 (app links) and the UI-test backdoors.
    /// </summary>
    public class LinksAndLifecycleTests : PhoneTest
    {
        /// <summary>
        /// Street text of listing op-1001, which both the reminder message and the feedback page
        /// are expected to show.
        /// </summary>
        const string Roosevelt = "6090 E Roosevelt St";
        /// <summary>
        /// Automation id of the reminder popup; the tests check whether the screen contains it.
        /// </summary>
        const string Reminder = "FeedbackNotificationModalPage";

        /// <summary>
        /// Resolved again on every access, so each read goes to whatever the container holds at
        /// that moment.
        /// </summary>
        static IPreferences Preferences => FreshIOC.Container.Resolve<IPreferences>();

        static IShowingsService Showings => FreshIOC.Container.Resolve<IShowingsService>();

        /// <summary>The titles of the markets the housing market list shows with its tick.</summary>
        string[] TickedMarkets()
        {
            // Waiting for a known market title makes sure the list has its rows before the
            // ListView element is taken by its automation id.
            var list = (ListView)Phone.WaitFor("Dallas, TX").Items.First(i => i.AutomationId == "HousingMarketPageListView").Element;
            // The templated cells are live Xamarin.Forms objects, so they are read on the main
            // thread. A cell counts as ticked when its grid holds a visible label whose text is
            // the glyph compared here, and its MarketArea binding context supplies the title.
            return Phone.MainThread.Invoke(() => ((ITemplatedItemsView<Cell>)list).TemplatedItems.Cast<ViewCell>()
                .Where(cell => ((Grid)cell.View).Children.OfType<Label>().Any(label => label.Text == "\uE93A" && label.IsVisible))
                .Select(cell => ((MarketArea)cell.BindingContext).Title).ToArray());
        }

        /// <summary>
        /// Records a tour as the in-app unlock screen does, ended ("Completed") the given minutes
        /// ago.
        /// </summary>
        void RecordTour(string listingId, string instantAccessKey, int minutesAgo)
        {
            // The two Result reads block until the lookup started on the main thread has finished;
            // Value then takes the listing from the returned result.
            var listing = Phone.MainThread.InvokeAsync(() => FreshIOC.Container.Resolve<IListingRepository>().GetListingById(listingId)).Result.Result.Value;
            // Wait inside the main-thread call makes sure the showing exists before its time is
            // changed on the next line.
            Phone.MainThread.Invoke(() => Showings.CreateShowing(instantAccessKey, listing.ToListingSummary()).Wait());
            // The backdated request time decides whether the tour is past the reminder delay; for
            // example, minutesAgo 40 gives a UTC time 40 minutes before now.
            Showings.GetShowingByKey(instantAccessKey).RequestDateTime = DateTime.UtcNow.AddMinutes(-minutesAgo);
            // The status is set after backdating, so the stored showing is finished and keeps the
            // earlier time.
            Phone.MainThread.Invoke(() => Showings.UpdateShowingStatus(instantAccessKey, ShowingStatus.Completed).Wait());
        }

        /// <summary>
        /// The Settle after Sleep lets the sleep handlers finish before Resume. The Settle after
        /// Resume lets resume work, such as the reminder check, run before the caller reads the
        /// screen.
        /// </summary>
        void ResumeApp()
        {
            Phone.Sleep();
            Settle();
            Phone.Resume();
            Settle();
        }

        /// <summary>
        /// Checks that switching market clears the applied filters, recentres the map, lists only
        /// the new market's homes and moves the tick.
        /// </summary>
        [Fact]
        public void J2_AnotherHousingMarket_ResetsTheFiltersAndShowsItsHomes()
        {
            StartOnTabs();
            Phone.WaitFor("5 homes");
            // The map is moved once before the market changes; the new market's search must not
            // keep this area.
            System.Threading.Thread.Sleep(1000);
            // Sending a camera-idle event with these bounds stands for a user panning the map; the
            // wait for an address in that area shows the search used the new region.
            var map = (Map)Phone.Screen().Items.First(i => i.AutomationId == "SearchPageMapView").Element;
            Phone.MainThread.Invoke(() => map.SendCameraIdled(MapSpan.FromBounds(new Bounds(new Position(33.33, -111.87), new Position(33.47, -111.64)))));
            Phone.WaitFor("960 E Main St");
            Phone.Tap("SearchPageFilterIcon");
            Phone.Type("FilterListingPageBedroomsPicker", "4+");
            Phone.Tap("ApplyCommandButton");
            Phone.WaitFor("SearchPageMapView");
            Settle();
            // A non-null result shows the bedroom filter change was recorded, which the market
            // switch must clear (checked after the switch).
            Assert.NotNull(FreshIOC.Container.Resolve<IFilterRepository>().GetTotalFiltersChanged());

            Phone.Tab(3);
            Phone.Tap("AccountSettingsPageHousingMarket");
            Assert.Equal(new[] { "Phoenix, AZ" }, TickedMarkets());
            // Atlanta has no enabled market.
            Assert.False(Phone.Screen().Contains("Atlanta"));
            Phone.Tap("Dallas, TX");
            Phone.WaitFor("AccountOverviewPageMyLanvilioList");
            Settle();

            // The preference stores the lower-case market name, while the list shows the title.
            Assert.Equal("dallas", Preferences.CurrentMarket.Name);
            Assert.Null(FreshIOC.Container.Resolve<IFilterRepository>().GetTotalFiltersChanged());
            Phone.Tab(0);
            // The map has moved to the new market.
            map = (Map)Phone.Screen().Items.First(i => i.AutomationId == "SearchPageMapView").Element;
            var centre = Phone.MainThread.Invoke(() => map.VisibleRegion.Center);
            // The centre must lie within 0.1 degree of 32.78, -96.8; adding 96.8 to the longitude
            // means -96.85 gives 0.05, which passes.
            Assert.True(Math.Abs(centre.Latitude - 32.78) < 0.1 && Math.Abs(centre.Longitude + 96.8) < 0.1, centre.ToString());
            Phone.Tap("SearchPageMapListIcon");
            var screen = Phone.WaitFor("5840 Swiss Ave");
            // No item in the list view may still mention the old market.
            Assert.DoesNotContain(screen.Items, i => i.Text.Contains("Phoenix"));

            Phone.Tab(3);
            Phone.Tap("AccountSettingsPageHousingMarket");
            Assert.Equal(new[] { "Dallas, TX" }, TickedMarkets());
        }

        /// <summary>
        /// A tour that ended 40 minutes ago is past the reminder delay, so a signed-in restart
        /// shows the reminder.
        /// </summary>
        [Fact]
        public void J23_AnUnratedTourBringsTheReminderAtStart_AndLeaveFeedbackOpensItsFeedback()
        {
            StartOnTabs();
            SignIn();
            RecordTour("op-1001", "key-1", 40);

            StartApp();
            var screen = Phone.WaitFor(Reminder);
            // The message gives the showing's request time in local time as M/d/yyyy, so the
            // expected ending is built from the same stored value.
            var toured = Showings.GetShowingByKey("key-1").RequestDateTime.ToLocalTime();
            Assert.Contains(screen.Items, i => i.AutomationId == "FeedbackNotificationModalPageMessageLabel"
                && i.Text.Contains(Roosevelt) && i.Text.EndsWith($"which you toured on {toured:M/d/yyyy}."));
            Phone.Tap("FeedbackNotificationModalPageLeaveFeedbackButton");
            Phone.WaitFor("FeedbackPageSubmitButton");
            Settle();
            screen = Phone.Screen();
            // Leave Feedback closes the reminder and opens the feedback page for that same
            // listing.
            Assert.False(screen.Contains(Reminder));
            Assert.Contains(screen.Items, i => i.Text == Roosevelt);
        }

        [Fact]
        public void J23_TheReminderWaitsForTheDelay_ComesOnResume_NoAsksOnceAboutReminders_AndYesKeepsThem()
        {
            StartOnTabs();
            SignIn();
            // The backend's settings give a 30-minute delay.
            RecordTour("op-1001", "key-1", 20);
            StartApp();
            // 20 minutes is still inside the delay, so no reminder appears at start.
            Assert.False(Phone.Screen().Contains(Reminder));

            // Moving the stored time to 31 minutes ago crosses the 30-minute delay without
            // recording a second tour.
            Showings.GetShowingByKey("key-1").RequestDateTime = DateTime.UtcNow.AddMinutes(-31);
            ResumeApp();
            Phone.WaitFor(Reminder);
            // Cancel does not close at once the first time; it asks whether to keep the reminders.
            Phone.Tap("FeedbackNotificationModalPageCancelButton");
            Phone.WaitFor("Do you want to keep getting these reminders?");
            Phone.Tap("FeedbackNotificationModalPageKeepShowingButton");
            Settle();
            Assert.False(Phone.Screen().Contains(Reminder));
            // Declining still marks this showing as dismissed, so it is not asked about again.
            Assert.True(Showings.GetShowingByKey("key-1").UserDismissedFeedbackRequest);

            // The dismissed tour is not asked about again; a new one is, and No now just closes.
            ResumeApp();
            Assert.False(Phone.Screen().Contains(Reminder));
            RecordTour("op-1005", "key-2", 45);
            ResumeApp();
            Phone.WaitFor(Reminder);
            Phone.Tap("FeedbackNotificationModalPageCancelButton");
            Settle();
            Assert.False(Phone.Screen().Contains(Reminder));
            // The preference stays true, so later tours still bring reminders.
            Assert.True(Preferences.ShowFeedbackNotificationPopup);
        }

        [Fact]
        public void J23_StopAsking_EndsTheReminders_AndASignedOutUserGetsNone()
        {
            // The tour is recorded while signed out, and a resume shows no reminder until the user
            // signs in.
            StartOnTabs();
            RecordTour("op-1001", "key-1", 40);
            ResumeApp();
            Assert.False(Phone.Screen().Contains(Reminder));

            SignIn();
            ResumeApp();
            Phone.WaitFor(Reminder);
            Phone.Tap("FeedbackNotificationModalPageCancelButton");
            // Stop Showing turns the preference off, so a new tour at the next restart brings no
            // reminder.
            Phone.Tap("FeedbackNotificationModalPageStopShowingButton");
            Settle();
            Assert.False(Preferences.ShowFeedbackNotificationPopup);

            RecordTour("op-1005", "key-2", 45);
            StartApp();
            Assert.False(Phone.Screen().Contains(Reminder));
        }

        /// <summary>
        /// While onboarding is showing, home, photo and unmatched links all leave the onboarding
        /// page in place. Once signed in on the tabs, each handled link opens its page.
        /// </summary>
        [Fact]
        public void J49_EachLinkOpensItsScreen_ALinkMatchingNoneChangesNothing_AndOnboardingDropsHomeAndPhotoLinks()
        {
            const string homeLink = "https://buy.homes.example/homes/op-1001/x";
            const string photosLink = "https://sell.customerapp.example/request-offer/3f6c2a9e-1b7d-4c52-9a0e-7d1f5b8c2e41/pending-images";

            StartApp();
            Phone.WaitFor("OnboardingPageGetStartedButton");
            foreach (var link in new[] { homeLink, photosLink, "https://www.example.com/homes/op-1001/x" })
            {
                Phone.Link(link);
                Settle();
                Assert.IsType<Pages.OnboardingPage>(Phone.Screen().Page);
            }

            StartOnTabs();
            SignIn();
            // Opens a link, checks the page type by name, then goes Back and settles so each link
            // starts from the search map.
            void Opens(string link, string page)
            {
                Phone.Link(link);
                Phone.WaitFor(page);
                Settle();
                Assert.Equal(page, Phone.Screen().Page.GetType().Name);
                Phone.Back();
                Phone.WaitFor("SearchPageMapView");
                Settle();
            }

            // The reset-password link carries a URL-encoded email and a code in its query.
            Opens(ApiHelper.EmailResetPassword + "?email=buyer%40example.com&code=abc", "ResetPasswordPage");
            Opens(ApiHelper.EmailSuccessUrl, "EmailConfirmedPage");
            Opens(photosLink, "AddPhotosPage");
            Opens(homeLink, "DispositionDetailsPage");
            Opens("https://buy.homes.example/op-1001/feedback/key-1", "FeedbackPage");

            // A reset-password style link that matches none of the handled patterns changes
            // nothing: the search page stays.
            Phone.Link("https://www.example.com/reset-password?email=buyer%40example.com&code=abc");
            Settle();
            Assert.Equal("SearchPage", Phone.Screen().Page.GetType().Name);
        }

        [Fact]
        public void Backdoors_SkipTheTermsAndOnboardingWithAMarket_SignIn_AndTellTheIdiom()
        {
            StartApp();
            // The device idiom comes back as text.
            Assert.Equal("Phone", BackdoorMethodHelpers.BackdoorGetDeviceIdiom());

            // The terms backdoor runs on the main thread before Get Started, so onboarding skips
            // the step showing I Agree.
            Phone.MainThread.Invoke(BackdoorMethodHelpers.BypassTermsBackdoor);
            Phone.Tap("OnboardingPageGetStartedButton");
            Phone.WaitFor("OnboardingPageWhereAreYou");
            Assert.False(Phone.Screen().Contains("I Agree"));

            // Market JSON with its coordinates and one enabled submarket; passing it to the
            // onboarding backdoor goes straight to the tabs with that market's homes.
            const string dallas = "{\"name\":\"dallas\",\"title\":\"Dallas, TX\",\"slug\":\"dallas\",\"coordinates\":{\"latitude\":32.7767,\"longitude\":-96.797}," +
                "\"markets\":[{\"name\":\"dallas\",\"title\":\"Dallas\",\"enabled\":true}]}";
            Phone.MainThread.Invoke(() => BackdoorMethodHelpers.BypassOnboardingBackdoor(dallas));
            Phone.Tap("SearchPageMapListIcon");
            Phone.WaitFor("5840 Swiss Ave");

            // A wrong password leaves the user signed out; the right one signs in.
            Phone.MainThread.Invoke(() => BackdoorMethodHelpers.HandleLoginBackdoor("{\"Email\":\"buyer@example.com\",\"Password\":\"Wrong1!\"}"));
            Settle();
            Phone.Tab(3);
            Phone.WaitFor("AccountOverviewPageLoginButton");
            Phone.MainThread.Invoke(() => BackdoorMethodHelpers.HandleLoginBackdoor("{\"Email\":\"buyer@example.com\",\"Password\":\"Password1!\"}"));
            Settle();
            // The restart shows the sign-in was remembered, because the account tab then lists
            // offer requests.
            StartApp();
            Phone.Tab(3);
            Phone.WaitFor("AccountOverviewPageRequestedPurchaseOffers");
        }
    }
}
