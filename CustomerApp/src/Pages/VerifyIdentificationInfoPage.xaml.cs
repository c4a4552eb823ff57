/*
 * Shows a page that logs each time it appears and disappears, and moves its carousel to whatever
 * step another part of the app publishes as an int on the "VerifyIdentityInfoMoveTo" message.
 */
using System;
using System.ComponentModel;
using Concrete.Mobile.Logging.Abstractions;
using FormsToolkit;
using FreshMvvmExtended;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CustomerApp.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VerifyIdentificationInfoPage : ContentPage
    {
        /// <summary>
        /// Resolved while the page is being constructed, so an ILogger must already be registered
        /// in the container.
        /// </summary>
        private readonly ILogger _Logger = FreshIOC.Container.Resolve<ILogger>();
        public VerifyIdentificationInfoPage()
        {
            InitializeComponent();
            MessagingService.Current.Subscribe<int>("VerifyIdentityInfoMoveTo", HandleNavigationTo);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
           _Logger.Log("VerifyIdentificationInfoPageAppearing", null);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
           _Logger.Log("VerifyIdentificationInfoPageDisappearing", null);
        }

        private void HandleNavigationTo(IMessagingService obj, int step)
        {
            // The step is applied unchanged, with no range check.
            VerifyIdentificationCarouselView.SelectedIndex = step;
        }
    }
}
