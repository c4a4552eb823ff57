/*
 * Drives the app on the console phone through the search journeys: map and list results, place
 * search, filters, and saved searches that are created, opened, edited and deleted. Each test
 * starts on the tabs through the PhoneTest base and acts by automation id with taps, typing and
 * answers. It then checks both the screen and the app's state, read back from the filter
 * repository and the customer API service resolved from FreshIOC. The helpers at the end poll the
 * screen, read pins and filters, and create saved searches straight through the repository, so
 * tests can set up data without using the filter page.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using ConsoleDevice;
using CustomerApp.Common.Interfaces;
using CustomerApp.Common.Models;
using CustomerApp.Common.Models.CustomerProfile;
using CustomerApp.Common.Models.Listings;
using CustomerApp.ViewModels;
using FreshMvvmExtended;
using Xamarin.Forms.GoogleMaps;
using Xunit;

namespace CustomerApp.Tests
{
    /// <summary>
    /// J3-J9: finding homes on the map and in the list, by place, with filters, and with saved
    /// searches. The phone starts in Phoenix: five seeded homes lie in the first map area.
    /// </summary>
    public class FindingHomesTests : PhoneTest
    {
        [Fact]
        public void J3_TheMapAreaDrivesTheSearch_PinsListSortAndCardsOpenTheHome()
        {
            StartOnTabs();
            // Waits for an address from the seeded area, so the first search has returned before
            // the count and the pins are read.
            var screen = Phone.WaitFor("6090 E Roosevelt St");
            Assert.True(screen.Contains("5 homes"));
            Assert.Equal(5, Pins(screen).Count);
            // The list is built from the result handed in, never from the repository's live one.
            var search = (SearchViewModel)screen.Items.First(item => item.AutomationId == "SearchPageMapView").Element.BindingContext;
            Assert.Empty(search.GetOrderedListingViewViewModelsAsync(new List<ListingSummary>(), null).Result);

            // Tapping the pin at index 3 brings up the card scroller. Tapping a card by its
            // address then opens that home's details.
            Phone.Tap("SearchPageMapView", 3);
            Phone.WaitFor("SearchPageListingScroller");
            Phone.Tap("2018 E McDowell Rd");
            Assert.True(HomeOpened("2018 E McDowell Rd"));
            Phone.Back();
            Phone.WaitFor("SearchPageMapView");

            Phone.Tap("SearchPageSortButton");
            // The sort sheet must offer exactly these six orders plus Cancel, in this order.
            // Adding, removing or renaming a choice fails here.
            Assert.Equal(new[] { "Recommended", "Time on Market", "Price (Low to High)", "Price (High to Low)", "Square Footage", "Nearby", "Cancel" },
                Phone.Screen().Items.Where(item => item.Kind == "answer").Select(item => item.Text));
            Phone.Answer("Price (High to Low)");
            Phone.Tap("SearchPageMapListIcon");
            // Prices are compared with the leading currency sign cut off by Substring(1), highest
            // first.
            var highToLow = new[] { "675,000", "574,000", "533,000", "444,000", "361,000" };
            // The list redraws after the sort, so the prices are polled until they match or 10 s
            // pass. On timeout the last read is what Assert.Equal reports.
            Assert.Equal(highToLow, Eventually(() => Phone.Screen().Items
                .Where(item => item.AutomationId == "ListingViewCellListPriceLabel").Select(item => item.Text.Substring(1)).ToArray(),
                prices => prices.SequenceEqual(highToLow)));
            // Row 4 is the last of five after the high-to-low sort, so it holds the 361,000 home,
            // which must open as the Roosevelt address.
            Phone.Tap("SearchPageListingsList", 4);
            Assert.True(HomeOpened("6090 E Roosevelt St"));
            Phone.Back();
            Phone.WaitFor("SearchPageMapListIcon");
            Phone.Tap("SearchPageMapListIcon");

            // The map ignores camera stops within a second of the page's first search.
            Thread.Sleep(1000);
            // The Map control itself is taken from the screen item's Element so the test can raise
            // the camera event directly.
            var map = (Map)Phone.WaitFor("SearchPageMapView").Items.First(item => item.AutomationId == "SearchPageMapView").Element;
            // Raised on the main thread with bounds whose west edge is at longitude -111.87, as if
            // the user had moved the map. This starts a search of the new area.
            Phone.MainThread.Invoke(() => map.SendCameraIdled(MapSpan.FromBounds(new Bounds(new Position(33.33, -111.87), new Position(33.47, -111.64)))));
            Phone.WaitFor("960 E Main St");
            // Settle lets the pin refresh finish, so the pins are not counted while the old set is
            // being replaced.
            Settle();
            screen = Phone.Screen();
            Assert.Equal(5, Pins(screen).Count);
            // Every pin must lie east of the new west edge, so no pin from the first area is left
            // on the map.
            Assert.All(Pins(screen), pin => Assert.True(pin.Position.Longitude > -111.87));
        }

        [Fact]
        public void J4_ChoosingAPlaceMovesTheMapThereAndSearches_ClearingItResets()
        {
            StartOnTabs();
            Phone.WaitFor("5 homes");

            // Two letters that match no place: the places list must stay hidden rather than show
            // an empty list.
            Phone.Type("SearchPageSearchBar", "Zz");
            Settle();
            Assert.False(Phone.Screen().Contains("SearchPagePlacesList"));

            // The map ignores camera stops within a second of the page's first search.
            Thread.Sleep(1000);
            // "Me" lists places with Mesa at row 0. Tapping that row selects it.
            Phone.Type("SearchPageSearchBar", "Me");
            var screen = Phone.WaitFor("SearchPagePlacesList");
            Assert.Contains(screen.Items, item => item.Text == "Mesa");
            Phone.Tap("SearchPagePlacesList", 0);
            screen = Phone.WaitFor("960 E Main St");
            // Once a place is chosen, the suggestions close, the place name shows on the page, and
            // the filter repository holds it as the city.
            Assert.False(screen.Contains("SearchPagePlacesList"));
            Assert.Contains(screen.Items, item => item.Text == "Mesa");
            Assert.Equal("Mesa", Filters().City);

            // The search goes on over the area shown, without the city. A tap while the pins
            // still load would be dropped, so the user waits for them.
            Settle();
            Phone.Tap("SearchPageSelectedPlaceClearButton");
            Settle();
            Assert.False(Phone.Screen().Contains("SearchPageSelectedPlaceClearButton"));
            // Clearing sets the city to an empty string, not null. The boundary keeps the area the
            // map moved to, whose south-west corner is east of -111.9.
            var filters = Filters();
            Assert.Equal(string.Empty, filters.City);
            Assert.True(filters.Boundary.SouthWest.Longitude > -111.9);
            Phone.WaitFor("960 E Main St");
        }

        [Fact]
        public void J5_FiltersChangeTheResultsAndCount_ResetRestoresTheDefaults()
        {
            StartOnTabs();
            Phone.WaitFor("5 homes");

            Phone.Tap("SearchPageFilterIcon");
            // Pickers take typed values: at least 4 bedrooms and a 500000 minimum price leave 3 of
            // the 5 seeded homes.
            Phone.Type("FilterListingPageBedroomsPicker", "4+");
            Phone.Type("FilterListingPageMinimumPricePicker", "500000");
            Phone.Tap("ApplyCommandButton");
            var screen = Phone.WaitFor("3 homes");
            // The two changed filters appear as an item with text "2".
            Assert.Contains(screen.Items, item => item.Text == "2");

            Phone.Tap("SearchPageFilterIcon");
            Phone.Tap("FilterListingPageMinimumSquareFeetPicker");
            // Opens the minimum square feet list and picks its fifth entry. Together with the pool
            // box this leaves one home.
            Phone.Tap("list", 4);
            Phone.Tap("FilterListingPageMustHavePoolCheckBox");
            Phone.Tap("ApplyCommandButton");
            screen = Phone.WaitFor("7452 N Central Ave");
            Assert.True(screen.Contains("1 homes"));
            Assert.Equal("7452 N Central Ave", Pins(screen).Single().Address);

            Phone.Tap("SearchPageFilterIcon");
            // Toggling these three status boxes leaves no results, and the empty page offers a
            // button back to the filters.
            Phone.Tap("FilterListingPageForSaleCheckBox");
            Phone.Tap("FilterListingPageUnderContractCheckBox");
            Phone.Tap("FilterListingPageComingSoonCheckBox");
            Phone.Tap("ApplyCommandButton");
            Phone.WaitFor("No Homes Found");

            Phone.Tap("SearchPageModifyFiltersButton");
            Phone.Tap("ResetButton");
            Phone.WaitFor("5 homes");
            // After reset no filter counts as changed: GetTotalFiltersChanged returns null, not
            // zero.
            Assert.Null(FreshIOC.Container.Resolve<IFilterRepository>().GetTotalFiltersChanged());
        }

        [Fact]
        public void J6_ASavedSearchIsConfirmed()
        {
            StartOnTabs();
            // SignIn comes from PhoneTest. The guest path is covered by the next test.
            SignIn();
            Phone.Tap("SearchPageFilterIcon");
            Phone.Type("FilterListingPageBedroomsPicker", "3+");
            Phone.Tap("SaveSearchButton");
            Phone.Type("SaveSearchModalNameEntry", "Three beds");
            Phone.Tap("SaveSearchModalSaveButton");

            // The confirmation includes the chosen name. The stored search holds the current city
            // and state in lower case and the bedroom minimum of 3.
            Phone.WaitFor("Your search Three beds has been saved!");
            var saved = SavedSearches().Single();
            Assert.Equal("Three beds", saved.Name);
            Assert.Equal("phoenix", saved.City);
            Assert.Equal("az", saved.State);
            Assert.Equal(3, saved.Filters.MinimumBedrooms);
        }

        [Fact]
        public void J6_SavingIsRefused_ForAGuest_UnchangedFilters_NoName_AndANameOver40Characters()
        {
            StartOnTabs();
            Phone.Tap("SearchPageFilterIcon");
            // As a guest, Save first opens the login modal. After signing in, the user is back on
            // the filter page and has to tap Save again.
            Phone.Tap("SaveSearchButton");
            Phone.WaitFor("LoginModalPage");
            Phone.Type("Email", "buyer@example.com");
            Phone.Type("Password", "Password1!");
            Phone.Tap("Sign In");
            Phone.WaitFor("FilterListingPage");

            // With every filter still at its default, saving is refused before any name is asked
            // for.
            Phone.Tap("SaveSearchButton");
            Phone.WaitFor("Change at least one filter before saving the search.");
            Phone.Tap("OK");

            Phone.Tap("FilterListingPageMustHavePoolCheckBox");
            Phone.Tap("SaveSearchButton");
            // Saving with an empty name is refused.
            Phone.Tap("SaveSearchModalSaveButton");
            Phone.WaitFor("Please give your search a name.");
            Phone.Tap("OK");
            // 41 characters is one over the limit and 40 is accepted below, so the boundary is
            // exactly 40.
            Phone.Type("SaveSearchModalNameEntry", new string('x', 41));
            Phone.Tap("SaveSearchModalSaveButton");
            Phone.WaitFor("Search names can be up to 40 characters.");
            Phone.Tap("OK");
            // None of the refused attempts reached the backend.
            Assert.Empty(SavedSearches());

            Phone.Type("SaveSearchModalNameEntry", new string('x', 40));
            Phone.Tap("SaveSearchModalSaveButton");
            Phone.WaitFor("has been saved!");
            Assert.Single(SavedSearches());
        }

        [Fact]
        public void J7_ChoosingASavedSearchShowsItsResultsOnTheListingsTab()
        {
            StartOnTabs();
            // A guest opening the saved searches tab gets the login modal. Back dismisses it, and
            // the helper then signs in.
            Phone.Tab(2);
            Phone.WaitFor("LoginModalPage");
            Phone.Back();
            SignIn();
            // Searches are created through the repository, not the filter page. Opening "Nowhere"
            // later fails with the load error.
            SaveSearch("Mesa pools", "mesa", filters => filters.MustHavePool = true);
            SaveSearch("Tempe", "tempe", filters => filters.MinimumBedrooms = 1);
            SaveSearch("Nowhere", "nowhere", filters => filters.MustHavePool = true);
            SaveSearch("Mesa instant access", "mesa", filters => filters.InstantAccessOnly = true);

            // Leaving the tab and coming back shows the searches created behind the page's back.
            Phone.Tab(1);
            Phone.Tab(2);
            Phone.WaitFor("Tempe");
            Phone.Tap("Nowhere");
            Phone.WaitFor("We could not load this saved search. Please try again.");
            Phone.Tap("OK");
            // After the error the user stays on the saved searches page.
            Assert.True(Phone.Screen().Contains("SavedSearchesPage"));

            Phone.Tap("Mesa pools");
            var screen = Phone.WaitFor("1506 E Southern Ave");
            Assert.True(screen.Contains("1 homes"));
            Assert.Equal("1506 E Southern Ave", Pins(screen).Single().Address);
            // The results land on the listings tab, and the tab bar text still contains "0
            // Listings*", as on a normal start.
            Assert.Contains(screen.Items, item => item.Kind == "tabs" && item.Text.Contains("0 Listings*"));

            // A saved search keeps its instant-access-only filter.
            Phone.Tab(2);
            Phone.Tap("Mesa instant access");
            screen = Phone.WaitFor("960 E Main St");
            Assert.True(screen.Contains("2 homes"));
            // Only the two instant-access homes show, and in this order.
            Assert.Equal(new[] { "960 E Main St", "1506 E Southern Ave" }, Pins(screen).Select(pin => pin.Address));
        }

        [Fact]
        public void J8_J9_ASavedSearchIsEdited_AndDeletedOnlyAfterTheConfirmation()
        {
            StartOnTabs();
            SignIn();
            SaveSearch("Mesa pools", "mesa", filters => filters.MustHavePool = true);
            SaveSearch("Tempe", "tempe", filters => filters.MinimumBedrooms = 1);
            Phone.Tab(2);
            Phone.WaitFor("Tempe");

            // Tapping the first row's Edit button opens the filter page for Mesa pools.
            Phone.Tap("SavedSearchesPageEditButton");
            Phone.WaitFor("Edit Saved Search");
            Phone.Type("FilterListingPageBathroomsPicker", "2+");
            // Saving under a new name updates that search rather than adding one: the list still
            // holds two after the cancelled delete.
            Phone.Tap("SaveSearchButton");
            Phone.Type("SaveSearchModalNameEntry", "Mesa pools, 2 baths");
            Phone.Tap("SaveSearchModalSaveButton");
            Phone.WaitFor("Your search Mesa pools, 2 baths has been saved!");
            Phone.WaitFor("FilterListingPageCloseButton");
            Phone.Tap("FilterListingPageCloseButton");
            var screen = Phone.WaitFor("Mesa pools, 2 baths");
            // The row shows the new bathroom minimum as "2+ Baths", and the backend stores 2.
            Assert.Contains(screen.Items, item => item.Text == "2+ Baths");
            Assert.Equal(2, SavedSearches().Single(search => search.Name == "Mesa pools, 2 baths").Filters.MinimumBathrooms);

            Phone.Tap("SavedSearchesPageDeleteButton");
            // Cancel in the confirmation keeps both searches. Only Delete removes one.
            Phone.Tap("Cancel");
            Settle();
            Assert.Equal(2, SavedSearches().Length);
            Phone.Tap("SavedSearchesPageDeleteButton");
            Phone.Tap("Delete");
            Settle();
            Assert.False(Phone.Screen().Contains("Mesa pools"));
            Assert.Equal("Tempe", SavedSearches().Single().Name);
        }

        /// <summary>Reads until <paramref name="done"/> holds, for 10 s at most; returns the last read.</summary>
        static T Eventually<T>(Func<T> read, Func<T, bool> done)
        {
            var clock = Stopwatch.StartNew();
            var value = read();
            // The check comes before the first sleep, so a value that is already done returns at
            // once. On timeout the caller gets the last read rather than an exception.
            while (!done(value) && clock.Elapsed.TotalSeconds < 10)
            {
                Thread.Sleep(50);
                value = read();
            }

            return value;
        }

        /// <summary>Whether the home's page shows <paramref name="address"/> (within 10 s).</summary>
        bool HomeOpened(string address)
        {
            // Returns false if the address label does not show that text within 10 s.
            return Eventually(() => Phone.Screen().Items.Any(item => item.AutomationId == "DispositionDetailsPageAddressCardStreetAddress" && item.Text == address),
                opened => opened);
        }

        static List<Pin> Pins(Screen screen)
        {
            // Each pin item carries a map Pin in Value. The cast throws if any pin item holds
            // something else.
            return screen.Items.Where(item => item.Kind == "pin").Select(item => (Pin)item.Value).ToList();
        }

        static ListingsFilters Filters()
        {
            // Reads the current filters from the filter repository resolved from the container.
            return FreshIOC.Container.Resolve<IFilterRepository>().GetFilters();
        }

        /// <summary>Saves a search through the app's filters repository, as the filter page does.</summary>
        static void SaveSearch(string name, string city, Action<ListingsFilters> change)
        {
            // Starts from the default filters so that only the given change differs. The async
            // save is blocked on, and a false result fails the test.
            var filters = new ListingsFilters().GetDefaultListingsFilters();
            change(filters);
            Assert.True(FreshIOC.Container.Resolve<IFilterRepository>()
                .SaveSearchAsync(name, filters, new SaveSearchCityStateZip { City = city, State = "az" }).GetAwaiter().GetResult());
        }

        static SavedSearchResponse[] SavedSearches()
        {
            // Reads from the API service, so assertions see what the backend stored rather than
            // what a page shows.
            return FreshIOC.Container.Resolve<ICustomerApiService>().GetSavedSearchesAsync().GetAwaiter().GetResult().ToArray();
        }
    }
}
