/*
 * Shows a header popup once the details scroll view scrolls past a point within the info card, and
 * hides it when scrolled back above that point. The threshold is measured once, on the card's
 * first size change, and read on every ScrollY change.
 */
using Concrete.Mobile.Logging.Abstractions;
using FreshMvvmExtended;
using System;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CustomerApp.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DispositionDetailsPage : ContentPage
    {
        private readonly ILogger _logger = FreshIOC.Container.Resolve<ILogger>();
        /// <summary>
        /// Scroll offset where the popup appears. It stays 0 until the card reports a size, so
        /// until then any scroll position shows the popup.
        /// </summary>
        private double _addressInfoMainBottom;

        public DispositionDetailsPage()
        {
            InitializeComponent();

            addressInfoHeaderPopup.IsVisible = false;
            detailsScrollView.PropertyChanged += DetailsScrollViewOnPropertyChanged;
            infoCardView.SizeChanged += InfoCardViewOnSizeChanged;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            _logger.Log("DispositionDetailsPageAppearing");
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            _logger.Log("DispositionDetailsPageDisappearing");
        }

        private async void DetailsScrollViewOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Other property notifications from the scroll view are ignored.
            if (e.PropertyName.Equals(ScrollView.ScrollYProperty.PropertyName))
            {
                if (((ScrollView)sender).ScrollY >= _addressInfoMainBottom)
                {
                    addressInfoHeaderPopup.IsVisible = true;
                    await addressInfoHeaderPopup.TranslateTo(0, 0, 150);
                }
                else
                {
                    await addressInfoHeaderPopup.TranslateTo(0, 0, 150);
                    addressInfoHeaderPopup.IsVisible = false;
                }
            }
        }

        private void InfoCardViewOnSizeChanged(object sender, EventArgs e)
        {
            // Unsubscribing keeps the threshold from the first layout only, so later resizes never
            // move it.
            infoCardView.SizeChanged -= InfoCardViewOnSizeChanged;

            // Example: a card at Y=100 with Height=350 gives 100 + 350 / 1.75 = 300.
            _addressInfoMainBottom = infoCardView.Y + (infoCardView.Height / 1.75);
        }
    }
}
