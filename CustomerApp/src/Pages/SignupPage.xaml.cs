using CustomerApp.ViewModels;
using CustomerApp.Views;
using FreshMvvmExtended;
using System;
using Concrete.Mobile.Logging.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CustomerApp.Pages
{
	#region Signup Page
	/// <summary>
	/// Signup Page allows a customer to sign-up with the provided email and password.
	/// This page will also be bind along with the selected language file.
	/// </summary>
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SignupPage : ContentPage
	{
		/// <summary>
		/// Logger resolved from the IoC container.
		/// </summary>
		private readonly ILogger _logger =
			   FreshIOC.Container.Resolve<ILogger>();

		#region Constructor
		/// <summary>
		/// A constructor to initialize the Signup Page class.
		/// </summary>
		public SignupPage()
		{
			// InitializeComponent assigns the x:Name fields that the Completed handlers focus, so
			// it must run before any of them can fire. The Return key moves first name, last name,
			// phone, email, then password; the agent ID entry runs SignupCommand instead.
			InitializeComponent();
		}
		#endregion

		#region Page life cycle
		/// <summary>
		/// Log when the page is appearing.
		/// </summary>
		protected override void OnAppearing()
		{
			base.OnAppearing();
			// Logged after the base call, and paired with "SignupPageDisappearing" so each visit
			// to the page is bracketed in the log.
			_logger.Log("SignupPageAppearing");
		}

		/// <summary>
		/// Log when the page is disappearing.
		/// </summary>
		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			// Counterpart of "SignupPageAppearing"; keep the two names matched so the pair can be
			// found together.
			_logger.Log("SignupPageDisappearing");
		}
		#endregion

		#region Events
		/// <summary>
		/// An event will be trigger to focus to the password field.
		/// </summary>
		/// <param name="sender">Sender of the action</param>
		/// <param name="e">Event called when entering data completed</param>
		void handle_signup_email_completed(object sender, EventArgs e) => PasswordView.Focus();

		/// <summary>
		/// An event will be trigger to focus to the last name field.
		/// </summary>
		/// <param name="sender">Sender of the action</param>
		/// <param name="e">Event called when entering data completed</param>
		void handle_signup_firstName_completed(object sender, EventArgs e) => Signup_Entry_LastName.Focus();

		/// <summary>
		/// An event will be trigger to focus to the phone field.
		/// </summary>
		/// <param name="sender">Sender of the action</param>
		/// <param name="e">Event called when entering data completed</param>
		void handle_signup_lastName_completed(object sender, EventArgs e) => Signup_Entry_Phone.Focus();

		/// <summary>
		/// An event will be trigger to focus to the email field.
		/// </summary>
		/// <param name="sender">Sender of the action</param>
		/// <param name="e">Event called when entering data completed</param>
		void handle_signup_phone_completed(object sender, EventArgs e) => Signup_Entry_Email.Focus();
		#endregion
	}
	#endregion
}
