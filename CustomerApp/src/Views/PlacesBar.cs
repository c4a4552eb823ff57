using CustomerApp.Common.Interfaces;
using CustomerApp.Common.Places;
using FreshMvvmExtended;
using Xamarin.Forms;

namespace CustomerApp.Views
{
    /// <summary>
    /// An entry that looks up place predictions as the user types. Once the text has at least
    /// <see cref="MinimumSearchText"/> characters, each change asks the maps autocomplete service
    /// (IPlaces.GetPlaces) and raises <see cref="PlacesRetrieved"/> with its answer.
    /// </summary>
    public class PlacesBar : Entry
    {
        public static readonly BindableProperty ApiKeyProperty =
            BindableProperty.Create(nameof(ApiKey), typeof(string), typeof(PlacesBar), null);

        public static readonly BindableProperty ComponentsProperty =
            BindableProperty.Create(nameof(Components), typeof(Components), typeof(PlacesBar), null);

        public PlacesBar()
        {
            TextChanged += OnTextChanged;
        }

        /// <summary>
        /// Raised with the predictions for the current text. A failed lookup gives a result with
        /// no places.
        /// </summary>
        public event PlacesRetrievedEventHandler PlacesRetrieved;

        public string ApiKey
        {
            get => (string)GetValue(ApiKeyProperty);
            set => SetValue(ApiKeyProperty, value);
        }

        /// <summary>
        /// Limits the predictions, e.g. to one country.
        /// </summary>
        public Components Components
        {
            get => (Components)GetValue(ComponentsProperty);
            set => SetValue(ComponentsProperty, value);
        }

        /// <summary>
        /// Shorter text asks nothing.
        /// </summary>
        public int MinimumSearchText { get; set; } = 2;

        private async void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(e.NewTextValue) || e.NewTextValue.Length < MinimumSearchText)
            {
                return;
            }

            var places = FreshIOC.Container.Resolve<IPlaces>();
            var result = await places.GetPlaces(e.NewTextValue, ApiKey, null, Components, PlaceType.All, GoogleAPILanguage.None);
            PlacesRetrieved?.Invoke(this, result ?? new AutoCompleteResult());
        }
    }
}
