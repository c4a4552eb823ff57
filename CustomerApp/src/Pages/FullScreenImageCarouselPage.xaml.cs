/*
 * Code-behind for a full-screen image carousel page that logs when the page appears and
 * disappears, and locks carousel swiping while the pinch-to-zoom container reports it is zoomed.
 */
using Concrete.Mobile.Logging.Abstractions;
using CustomerApp.CustomControls;
using FreshMvvmExtended;
using Xamarin.Forms;

namespace CustomerApp.Pages
{
    public partial class FullScreenImageCarouselPage : ContentPage
    {
        readonly ILogger _logger = FreshIOC.Container.Resolve<ILogger>();

        public FullScreenImageCarouselPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            _logger.Log("FullScreenImageCarouselPageAppearing");
        }
        
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            _logger.Log("FullScreenImageCarouselPageDisappearing");
        }
        
        private void PinchToZoomContainer_ZoomModeChanged(object sender, ZoomState e)
        {
            // Swiping is enabled only in the NotZoomed state; any other zoom state disables it
            // until the container reports NotZoomed again.
            Carousel.IsSwipeEnabled = e == ZoomState.NotZoomed;
        }
    }
}
