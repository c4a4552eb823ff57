/*
 * Builds the XAML login page, and its handler moves keyboard focus into the password Entry nested
 * inside loginPasswordView.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CustomerApp.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginModalPage
    {
        public LoginModalPage()
        {
            InitializeComponent();
        }

        void handle_login_email_completed (object sender, System.EventArgs e)
        {
            // The lookup depends on the XAML x:Name matching this string; if it does not match,
            // entry is null and Focus throws.
            var entry = loginPasswordView.FindByName<Entry>("Signup_Entry_Password");
            entry.Focus();
        }
    }
}
