/*
 * Code-behind for a Xamarin.Forms page that logs each appearance and disappearance through a
 * shared ILogger and, on its close button, pops the top page off the modal navigation stack.
 */
using System;
using Concrete.Mobile.Logging.Abstractions;
using FreshMvvmExtended;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CustomerApp.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        /// <summary>
        /// Resolved during field initialization, so ILogger must be registered in FreshIOC before
        /// any LoginPage is constructed.
        /// </summary>
        private readonly ILogger _logger = FreshIOC.Container.Resolve<ILogger>();


        public LoginPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            _logger.Log("LoginPageAppearing");
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            _logger.Log("LoginPageDisppearing");
        }

        void handle_login_email_completed(object sender, EventArgs e)
        {
            Login_Entry_Email.Focus();
        }

        async void OnCloseButtonClicked(object sender, EventArgs args)
        {
            // Pops whatever page is on top of the modal stack.
            await Navigation.PopModalAsync();
        }
    }
}
