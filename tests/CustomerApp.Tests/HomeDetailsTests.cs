/*
 * Exercises a home's details page and the actions around it: photos, similar homes, saving, rating
 * and tagging, the saved homes tab, sharing, directions, calls, mails, data-issue reports and
 * interest forms. Tests reach a home by handing the phone a listing link, then wait until the
 * address label shows that home and the app settles. Effects are checked two ways: what the phone
 * opened, and what the backend holds, read through clients resolved from FreshIOC. Async backend
 * calls go through Run, which completes them on the thread pool before the test continues.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using CustomerApp.Common.Api;
using CustomerApp.Common.Interfaces;
using CustomerApp.Common.Models;
using CustomerApp.Common.Models.CustomerProfile;
using CustomerApp.Common.Models.Listings;
using FreshMvvmExtended;
using Xunit;

namespace CustomerApp.Tests
{
    /// <summary>
    /// J10-J19: a home's details, saving, rating and tagging it, the saved homes, sharing,
    /// directions, calls and mails about it, and "I'm interested".
    /// </summary>
    public class HomeDetailsTests : PhoneTest
    {
        // Seeded listings: op-1001 (source 1) and oc-2001 (source 2).
        const string Roosevelt = "6090 E Roosevelt St";
        const string Osborn = "912 E Osborn Rd";

        /// <summary>
        /// Resolved on each access, so it returns whatever the container holds at that moment.
        /// </summary>
        static ICustomerAppApi Api => FreshIOC.Container.Resolve<ICustomerAppApi>();

        /// <summary>
        /// Starts the call on the thread pool and blocks for its result, so its continuations do
        /// not need the test thread. GetAwaiter().GetResult() rethrows the original exception, not
        /// an AggregateException.
        /// </summary>
        static T Run<T>(Func<Task<T>> call) => Task.Run(call).GetAwaiter().GetResult();

        /// <summary>Opens a home as a shared link does and waits for its details.</summary>
        void OpenHome(string id, string address)
        {
            // The trailing segment is just "x". The id before it names the home.
            Phone.Link($"https://buy.homes.example/homes/{id}/x");
            WaitForDetailsOf(address);
        }

        void WaitForDetailsOf(string address)
        {
            // The label text must match exactly, so a page still showing another home does not
            // count as loaded.
            WaitUntil(screen => TextOf("DispositionDetailsPageAddressCardStreetAddress") == address);
            Settle();
        }

        ConsoleDevice.Screen WaitUntil(Func<ConsoleDevice.Screen, bool> shown)
        {
            var clock = Stopwatch.StartNew();
            // Unlike a plain poll, this fails the test after 10 s and puts the last screen into
            // the message.
            while (true)
            {
                var screen = Phone.Screen();
                if (shown(screen))
                {
                    return screen;
                }

                Assert.True(clock.Elapsed < TimeSpan.FromSeconds(10), "The screen did not change as expected:" + Environment.NewLine + screen);
                Thread.Sleep(50);
            }
        }

        /// <summary>
        /// Returns null when no item has that automation id. The empty-tag check relies on this.
        /// </summary>
        string TextOf(string automationId) => Phone.Screen().Items.FirstOrDefault(item => item.AutomationId == automationId)?.Text;

        List<string> CardAddresses() => Phone.Screen().Items.Where(item => item.AutomationId == "ListingViewCellStreetAddressLabel").Select(item => item.Text).ToList();

        static List<SavedHomeResponse> SavedHomes() => Run(() => Api.GetSavedHomesAsync()).ToList();

        /// <summary>The interest forms the backend holds for a listing's raw id.</summary>
        static JsonArray InterestForms(string rawId)
        {
            // The form type is sent as the enum's integer in text. The body must parse as a JSON
            // array, or the cast throws.
            var response = Run(() => FreshIOC.Container.Resolve<IFormsApi>().GetForm(rawId, ((int)Common.Models.Enums.FormType.InterestListing).ToString()));
            return (JsonArray)JsonNode.Parse(Run(() => response.Content.ReadAsStringAsync()));
        }

        [Fact]
        public void J10_DetailsShowPhotosFactsMapAndSimilarHomes_TheFullScreenPhotosCloseOnThePhotoViewed()
        {
            StartOnTabs();
            OpenHome("op-1001", Roosevelt);
            var screen = Phone.Screen();
            Assert.Equal("Phoenix, AZ 85004", TextOf("DispositionDetailsPageAddressCardCityStateZip"));
            Assert.Contains(screen.Items, item => item.Text == "Maricopa");
            // The details map carries a pin whose text includes the street address.
            Assert.Contains(screen.Items, item => item.Kind == "pin" && item.Text.Contains(Roosevelt));

            Phone.Tap("DispositionDetailsPagePropertyImage");
            Phone.WaitFor("FullScreenImageCarouselPage");
            // Moves the carousel to its second photo.
            Phone.Tap("carousel", 1);
            Phone.WaitFor("2 of 2");
            Phone.Tap("FullScreenImageCarouselCloseButton");
            screen = Phone.WaitFor("DispositionDetailsPagePropertyImage");
            // Back on the details page, item 1 carries "*", so the details carousel follows the
            // photo last viewed full screen.
            Assert.Contains(screen.Items, item => item.Kind == "item" && item.Index == 1 && item.Text == "*");

            // Reads the third similar home's address before tapping it, so its page can be
            // awaited. Back must then return to the first home.
            var similar = CardAddresses()[2];
            Phone.Tap("DispositionDetailsPageSimilarNearbyViewRepeater", 2);
            WaitForDetailsOf(similar);
            Phone.Back();
            WaitForDetailsOf(Roosevelt);
        }

        [Fact]
        public void J10_ASoldOrMissingHome_ShowsTheListingGoneMessageAndGoesBack()
        {
            StartOnTabs();
            // op-1004 and op-9999 are both expected to take the same path: the gone message, then
            // the search page.
            foreach (var id in new[] { "op-1004", "op-9999" })
            {
                Phone.Link($"https://buy.homes.example/homes/{id}/x");
                Phone.WaitFor("This home is no longer available.");
                Phone.Tap("PopupDialogAlertPageCancelButton");
                Settle();
                Assert.Equal("SearchPage", Phone.Screen().Page.GetType().Name);
            }
        }

        [Fact]
        public void J11_TheHeartSavesAHomeAfterAGuestLogsIn_AndTheCarouselHeartUnsavesIt()
        {
            StartOnTabs();
            OpenHome("op-1001", Roosevelt);
            // As a guest, the heart first asks for login. After signing in, the save goes ahead
            // and shows the popup.
            Phone.Tap("DispositionDetailsPageFavoriteButton");
            Phone.WaitFor("LoginModalPage");
            Phone.Type("Email", "buyer@example.com");
            Phone.Type("Password", "Password1!");
            Phone.Tap("Sign In");
            Phone.WaitFor("AddSavedHomeModalPage");
            Phone.Tap("AddSavedHomeModalCloseButton");
            Settle();
            // Closing the popup without choices still keeps the save.
            Assert.Equal(new[] { "op-1001" }, SavedHomes().Select(home => home.ListingId));

            Phone.Tap("DispositionDetailsPagePropertyImage");
            Phone.WaitFor("FullScreenImageCarouselFavoriteButton");
            // The carousel's heart changes the same saved state, so tapping it unsaves the home.
            Phone.Tap("FullScreenImageCarouselFavoriteButton");
            Settle();
            Assert.Empty(SavedHomes());
        }

        [Fact]
        public void J12_ThePopupAfterASave_StoresTheRatingTheChosenTagAndANewTag()
        {
            StartOnTabs();
            SignIn();
            OpenHome("oc-2001", Osborn);
            Phone.Tap("DispositionDetailsPageFavoriteButton");
            Phone.WaitFor("AddSavedHomeModalRating3");
            // Rating 3, the default tag Price, and a new tag Pool, which is added before the home
            // is saved.
            Phone.Tap("AddSavedHomeModalRating3");
            Phone.Tap("Price");
            Phone.Tap("AddSavedHomeModalAddTagButton");
            Phone.Type("AddSavedHomeModalTagEntry", "Pool");
            Phone.Tap("AddSavedHomeModalSaveTagButton");
            Settle();
            Phone.Tap("Save");
            Settle();

            var home = Assert.Single(SavedHomes());
            Assert.Equal("oc-2001", home.ListingId);
            Assert.Equal(3, home.Rating);
            // Tags come back in the order chosen, and the new tag is stored as non-default.
            Assert.Equal(new[] { "Price", "Pool" }, home.Tags);
            Assert.Contains(Run(() => Api.GetTagsAsync()), tag => tag.TagName == "Pool" && !tag.IsDefault);
        }

        [Fact]
        public void J12_AnEmptyTagIsNotAdded_ADuplicateIsRefused_AndACustomTagCanBeDeleted()
        {
            StartOnTabs();
            SignIn();
            OpenHome("op-1001", Roosevelt);
            Phone.Tap("DispositionDetailsPageFavoriteButton");
            Phone.WaitFor("AddSavedHomeModalAddTagButton");
            Phone.Tap("AddSavedHomeModalAddTagButton");
            // Saving with nothing typed closes the entry without adding a tag, so TextOf finds no
            // entry and returns null.
            Phone.Tap("AddSavedHomeModalSaveTagButton");
            Settle();
            Assert.Null(TextOf("AddSavedHomeModalTagEntry"));

            Phone.Tap("AddSavedHomeModalAddTagButton");
            Phone.Type("AddSavedHomeModalTagEntry", "Pool");
            Phone.Tap("AddSavedHomeModalSaveTagButton");
            Settle();
            Phone.Tap("AddSavedHomeModalAddTagButton");
            // The duplicate check ignores case: "pool" clashes with "Pool".
            Phone.Type("AddSavedHomeModalTagEntry", "pool");
            Phone.Tap("AddSavedHomeModalSaveTagButton");
            Phone.WaitFor("A tag with this name already exists.");

            // Tapping a custom tag opens its options. Deleting removes it from the modal and from
            // the backend.
            Phone.Tap("Pool");
            Phone.WaitFor("Tag Options");
            Phone.Answer("Delete Tag");
            Settle();
            Assert.False(Phone.Screen().Contains("Pool"));
            Assert.DoesNotContain(Run(() => Api.GetTagsAsync()), tag => tag.TagName == "Pool");
        }

        [Fact]
        public void J13_TheSavedHomesTabListsTheHomes_SortsThemWithEachChoiceOnce_AndOpensOne()
        {
            StartOnTabs();
            SignIn();
            // Homes are saved through the API, and StartApp then restarts so the saved homes tab
            // loads them.
            Run(() => Api.SaveHomeAsync(new SavedHomeRequest { ListingId = "op-1001" }));
            Run(() => Api.SaveHomeAsync(new SavedHomeRequest { ListingId = "oc-2001" }));
            StartApp();
            Phone.Tab(1);
            Phone.WaitFor(Osborn);
            Phone.WaitFor(Roosevelt);

            // The sort button shows the current choice, Nearby at first and later Price (Low to
            // High).
            Phone.Tap("Nearby");
            var choices = Phone.WaitFor("Sort by:").Items.Where(item => item.Kind == "answer").Select(item => item.Text).ToList();
            // Distinct keeps order, so equality means no choice is listed twice.
            Assert.Equal(choices.Distinct(), choices);
            Phone.Answer("Price (Low to High)");
            Settle();
            // Osborn is the cheaper of the two, so it comes first low to high and last high to
            // low.
            Assert.Equal(new[] { Osborn, Roosevelt }, CardAddresses());
            Phone.Tap("Price (Low to High)");
            Phone.Answer("Price (High to Low)");
            Settle();
            Assert.Equal(new[] { Roosevelt, Osborn }, CardAddresses());

            // After the high-to-low sort, row 1 is Osborn.
            Phone.Tap("list", 1);
            WaitForDetailsOf(Osborn);
        }

        [Fact]
        public void J14_ShareFromTheDetailsAndThePhotos_OpensTheShareSheetWithTheListingLink()
        {
            StartOnTabs();
            OpenHome("op-1001", Roosevelt);
            Phone.Tap("DispositionDetailsPageShareButton");
            Phone.Tap("DispositionDetailsPagePropertyImage");
            Phone.WaitFor("FullScreenImageCarouselShareButton");
            Phone.Tap("FullScreenImageCarouselShareButton");
            Settle();
            // Only share entries count. The details button and the carousel button must give
            // identical text with the same listing link.
            var shares = Phone.Opened.Where(opened => opened.StartsWith("share: ")).ToList();
            Assert.Equal(2, shares.Count);
            Assert.All(shares, share => Assert.Equal(
                "share: Check out this home: 6090 E Roosevelt St, Phoenix, AZ 85004 | Take a look at this home: "
                + "https://buy.customerapp.example/homes/op-1001/6090-e-roosevelt-st-phoenix-az-85004?FromMobileApp=true", share));
        }

        [Fact]
        public void J14_AHomeWithoutAFullAddressIsNotShared()
        {
            StartOnTabs();
            var sharing = FreshIOC.Container.Resolve<ISharingService>();
            // The listing has no zip code, so Share returns false and the phone opens nothing.
            var home = new Listing { Id = "op-1001", StreetAddress = Roosevelt, City = "Phoenix", State = "AZ", Status = "Active" };
            Assert.False(Run(() => sharing.Share(home, "test")));
            Assert.Empty(Phone.Opened);
        }

        [Fact]
        public void J15_DirectionsOpenMapsAtTheAddress()
        {
            StartOnTabs();
            OpenHome("oc-2001", Osborn);
            Phone.Tap("DispositionDetailsPageAddressCardDirectionsButton");
            Settle();
            // geo:0,0 with a query opens maps by address. The address is form-encoded, with spaces
            // as + and commas as %2C.
            Assert.Equal(new[] { "maps: geo:0,0?q=912+E+Osborn+Rd%2C+Phoenix%2C+AZ+85008" }, Phone.Opened);
        }

        [Fact]
        public void J16_CallAfterConfirming_AndMailOrCallAboutLoans()
        {
            StartOnTabs();
            OpenHome("op-1001", Roosevelt);
            Phone.Tap("DispositionDetailsContactButton");
            // Cancel in the call confirmation opens nothing. Only the action button dials.
            Phone.Tap("PopupDialogPageCancelButton");
            Settle();
            Assert.Empty(Phone.Opened);
            Phone.Tap("DispositionDetailsContactButton");
            Phone.Tap("PopupDialogPageActionButton");
            Phone.Tap("DispositionDetailsPageOPHLCardButton");
            Phone.Answer("Email");
            Phone.Tap("DispositionDetailsPageOPHLCardButton");
            Phone.Answer("Call");
            Settle();
            // Opened holds the confirmed call, then the loan card's mail, then its call, in tap
            // order.
            Assert.Equal(new[] { "dialler: 18005550100", "mail: mailto:info@lender.example", "dialler: 18885550199" }, Phone.Opened);
        }

        [Fact]
        public void J17_ReportingADataIssueOpensAMailAboutTheListing_AndThanksTheUser()
        {
            StartOnTabs();
            OpenHome("op-1001", Roosevelt);
            Phone.Tap("Report a data issue");
            Phone.WaitFor("Thank you for reporting the issue.");
            var mail = Assert.Single(Phone.Opened);
            // Subject and body are percent-encoded, and the body carries the listing's link path
            // with slashes as %2F.
            Assert.StartsWith("mail: mailto:data-integrity@customerapp.example?subject=Data%20integrity%20issue%3A%206090%20E%20Roosevelt%20St&body=", mail);
            Assert.Contains("homes%2Fop-1001%2F", mail);
        }

        [Fact]
        public void J18_ImInterestedSendsTheFormOnce_ASecondRequestForTheSameHomeIsRefused()
        {
            StartOnTabs();
            SignIn();
            OpenHome("op-1001", Roosevelt);
            Phone.Tap("DispositionDetailsInterestedButton");
            Phone.WaitFor("InterestedPageSubmitButton");
            Assert.Equal("buyer@example.com", TextOf("InterestedPageEmail"));
            Phone.Tap("InterestedPageWorkingWithAgent");
            Phone.Tap("InterestedPageSubmitButton");
            Phone.WaitFor("Thanks! We received your request and will contact you soon.");
            Phone.WaitFor("DispositionDetailsPageInterestCardLabel");

            // Forms are looked up by the id without its prefix. Each form item is flattened to
            // name=value for matching.
            var items = ((JsonArray)Assert.Single(InterestForms("1001"))["items"]).Select(item => item["name"] + "=" + item["value"]).ToList();
            Assert.Contains("Email=buyer@example.com", items);
            Assert.Contains("StreetAddress=" + Roosevelt, items);
            Assert.Contains("WorkingWithRealtor=True", items);

            Phone.Tap("DispositionDetailsInterestedButton");
            Phone.WaitFor("InterestedPageSubmitButton");
            Phone.Tap("InterestedPageSubmitButton");
            // The second submit is refused, and the backend still holds a single form.
            Phone.WaitFor("You have already asked about this home. We will be in touch soon.");
            Assert.Single(InterestForms("1001"));
        }

        [Fact]
        public void J18_TheFormStopsAtAMissingNameOrABadEmail_AndSendsNothing()
        {
            StartOnTabs();
            OpenHome("oc-2001", Osborn);
            Phone.Tap("DispositionDetailsInterestedButton");
            Phone.WaitFor("InterestedPageSubmitButton");
            Phone.Tap("InterestedPageSubmitButton");
            // With nothing filled in, the first name is checked first.
            Phone.WaitFor("Please enter your first name.");

            Phone.WaitFor("InterestedPageSubmitButton");
            Phone.Type("InterestedPageFirstName", "Ann");
            Phone.Type("InterestedPageLastName", "Lee");
            Phone.Type("InterestedPagePhoneNumber", "(602) 555-0123");
            Phone.Type("InterestedPageEmail", "ann@");
            Phone.Tap("InterestedPageSubmitButton");
            Phone.WaitFor("Please enter a valid email address.");
            Phone.WaitFor("InterestedPageSubmitButton");
            // Neither failed submit sent a form for this listing.
            Assert.Empty(InterestForms("2001"));
        }

        [Fact]
        public void J19_TheAccountTabListsTheHomesAskedAbout_AndOpensOne()
        {
            StartOnTabs();
            SignIn();
            var interest = FreshIOC.Container.Resolve<IInterestedRepository>();
            foreach (var id in new[] { "op-1001", "oc-2001" })
            {
                // Interest is filed through the repository, once per home, with each id parsed
                // from its prefixed text.
                Assert.True(Run(() => interest.SubmitInterestContactRequest(new ContactRequest { Email = "buyer@example.com" }, DispositionId.Parse(id))));
            }

            Phone.Tab(3);
            Phone.WaitFor("Homes You're Interested In");
            // Opens the interested-homes list from row 0 of the account page's list.
            Phone.Tap("AccountOverviewPageMyLanvilioList", 0);
            var items = WaitUntil(screen => screen.Contains(Osborn)).Items.ToList();
            Assert.Equal(2, items.Count(item => item.Kind == "item"));
            Assert.Contains(items, item => item.Text == Roosevelt);

            // Row items and their text are separate screen entries, so Osborn's row is the last
            // item entry before its address text.
            var osbornRow = items.Take(items.FindIndex(item => item.Text == Osborn)).Last(item => item.Kind == "item");
            Phone.Tap("InterestedListingsPageListingsList", osbornRow.Index);
            WaitForDetailsOf(Osborn);
        }
    }
}
