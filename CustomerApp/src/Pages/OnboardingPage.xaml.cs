/*
 * Drives an onboarding carousel from messages sent elsewhere in the app. The constructor
 * subscribes to three messaging topics: two move the carousel forward one card, and one jumps
 * straight to the card for an OnboardingSteps value. Appearing and disappearing are only logged.
 */
using System;
using Concrete.Mobile.Logging.Abstractions;
using CustomerApp.Common.Models.Enums;
using FormsToolkit;
using FreshMvvmExtended;
using PanCardView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CustomerApp.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OnboardingPage : ContentPage
    {
        /// <summary>
        /// The field initializer runs before the constructor body, so ILogger must already be
        /// registered in the container when the page is created.
        /// </summary>
        private readonly ILogger _logger = FreshIOC.Container.Resolve<ILogger>();

        public OnboardingPage()
        {
            InitializeComponent();
            MessagingService.Current.Subscribe("OnboardingMarketSelected", HandleMarketSelection);
            MessagingService.Current.Subscribe("OnboardingMoveNext", HandleNavigation);
            MessagingService.Current.Subscribe<OnboardingSteps>("OnboardingMoveTo", HandleNavigationTo);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            _logger.Log("OnboardingPageAppearing");
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            _logger.Log("OnboardingPageDisappearing");
        }

        private void HandleMarketSelection(IMessagingService obj)
        {
            // A market selection moves forward exactly like the generic next message, one card.
            CarouselView.SelectedIndex += 1;
        }

        private void HandleNavigation(IMessagingService obj)
        {
            CarouselView.SelectedIndex += 1;
        }

        private void HandleNavigationTo(IMessagingService obj, OnboardingSteps step)
        {
            // The enum's underlying integer becomes the carousel index, so each OnboardingSteps
            // value must match its card's zero-based position; for example, a step with value 2
            // selects the third card.
            CarouselView.SelectedIndex = (int) step;
        }
    }
}
