/*
 * Drives a place-search screen. Typing non-empty text hides the results list and shows a spinner.
 * The search bar's PlacesRetrieved event fills the list, stops the spinner and sizes the list to
 * its rows. Picking a result unfocuses the bar and hides the list. Page appearing and disappearing
 * are logged. The constructor wires these handlers and gives the list an empty, zero-height
 * starting state before any search runs.
 */
using System.Collections.Generic;
using CustomerApp.Common.Places;
using CustomerApp.CustomControls;
using CustomerApp.Views;
using FreshMvvmExtended;
using Concrete.Mobile.Logging.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CustomerApp.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchPage : ContentPage
    {
        private readonly ILogger _logger = FreshIOC.Container.Resolve<ILogger>();

        public SearchPage()
        {
            InitializeComponent();

            this.map.ItemTemplate = CreatePinTemplate();
            this.search_bar.PlacesRetrieved += Search_Bar_PlacesRetrieved;
            this.search_bar.TextChanged += Search_Bar_TextChanged;
            this.search_bar.MinimumSearchText = 2;
            this.results_list.ItemSelected += Results_List_ItemSelected;
            // The list starts collapsed with an empty source, and Search_Bar_PlacesRetrieved sets
            // its real height once places arrive.
            this.results_list.HeightRequest = 0;
            this.results_list.ItemsSource = new List<AutoCompletePrediction>();
        }


        protected override void OnAppearing()
        {
            base.OnAppearing();

            _logger.Log("SearchPageAppearing");
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            _logger.Log("SearchPageDisappearing");
        }

        private void Results_List_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            this.search_bar.Unfocus();
            this.results_list.IsVisible = false;
        }

        private void Search_Bar_PlacesRetrieved(object sender, AutoCompleteResult result)
        {
            this.results_list.ItemsSource = result.AutoCompletePlaces;
            this.spinner.IsRunning = false;
            this.spinner.IsVisible = false;
            // A null or empty result leaves the list's visibility and height unchanged, though the
            // spinner has already been stopped above.
            if (result.AutoCompletePlaces != null && result.AutoCompletePlaces.Count > 0)
            {
                // Height is the row count times a fixed per-platform row height, so 5 places give
                // 5 × 44 = 220 on iOS and 5 × 50 = 250 elsewhere.
                var row_height = Device.RuntimePlatform == Device.iOS ? 44 : 50;
                var height = result.AutoCompletePlaces.Count * row_height;
                this.results_list.HeightRequest = height;
                this.results_list.IsVisible = true;
            }
        }

        /// <summary>
        /// Text change on search bar.
        /// If no text, hide results list and spinner
        /// </summary>
        private void Search_Bar_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!string.IsNullOrEmpty(e.NewTextValue))
            {
                // The list stays hidden while a search is pending, and Search_Bar_PlacesRetrieved
                // shows it again only when at least one place comes back.
                this.results_list.IsVisible = false;
                this.spinner.IsVisible = true;
                this.spinner.IsRunning = true;
            }
            else
            {
                this.results_list.IsVisible = false;
                this.spinner.IsVisible = false;
                this.spinner.IsRunning = false;
            }
        }
    }
}
