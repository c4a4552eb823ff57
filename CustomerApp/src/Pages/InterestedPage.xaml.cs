/*
 * Page for collecting a person's name, email and phone number, with the fields laid out in XAML.
 * Appearing and disappearing are logged through a logger taken from the FreshIOC container. Each
 * completion handler moves focus to the next field.
 */
using Concrete.Mobile.Logging.Abstractions;
using CustomerApp.ViewModels;

using FreshMvvmExtended;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CustomerApp.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InterestedPage : ContentPage
    {
        /// <summary>
        /// Resolved during construction, so ILogger must be registered in FreshIOC before any
        /// InterestedPage is created.
        /// </summary>
        private readonly ILogger _logger = FreshIOC.Container.Resolve<ILogger>();

        public InterestedPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            _logger.Log("InterestedPageAppearing", null);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            _logger.Log("InterestedPageDisappearing", null);
        }

        /// <summary>
        /// Focus chain runs first name, then last name, then email, then phone.
        /// </summary>
        void handle_first_name_completed(object sender, System.EventArgs e)
        {
            interested_Last_Name.Focus();
        }

        void handle_last_name_completed(object sender, System.EventArgs e)
        {
            interested_Email_Address.Focus();
        }

        /// <summary>
        /// Phone number ends the chain, and no handler moves focus past it.
        /// </summary>
        void handle_email_completed(object sender, System.EventArgs e)
        {
            interested_Phone_Number.Focus();
        }
    }
}
