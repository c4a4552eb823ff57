using System;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CustomerApp.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SignupModalPage : PopupPage
    {
        /// <summary> Name of the Entry to set focus </summary>
        private const string TextEntryName = "textEntry";

        /// <summary>
        /// Initializes a new instance of the <see cref="SignupModalPage" /> class.
        /// </summary>
        public SignupModalPage()
        {
            InitializeComponent();
        }

        private void handle_signup_email_completed(object sender, EventArgs e)
        {
            // Both the e-mail and phone Completed events use this handler, so Completed on the
            // phone field focuses the phone field itself and focus stays there.
            Signup_Entry_Phone.FindByName<Entry>(TextEntryName).Focus();
        }

        private void handle_signup_firstName_completed(object sender, EventArgs e)
        {
            // ValidatedEntryView wraps its Entry, so focus goes to the inner control named
            // "textEntry".
            Signup_Entry_LastName.FindByName<Entry>(TextEntryName).Focus();
        }

        private void handle_signup_lastName_completed(object sender, EventArgs e)
        {
            Signup_Entry_Email.FindByName<Entry>(TextEntryName).Focus();
        }

        /// <summary>
        /// Set the background color of the <paramref name="sender"/> entry according to its text.
        /// </summary>
        /// <param name="sender">The changed entry.</param>
        /// <param name="e">Event arguments.</param>
        private void Entry_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            var entry = sender as Entry;
            // Other senders are ignored and their background stays unchanged.
            if (entry != null)
            {
                entry.BackgroundColor = GetEntryBackgroundColor(entry.Text);
            }
        }

        /// <summary>
        /// Get the background color for an entry from the specified text.
        /// </summary>
        /// <param name="text">Entry text.</param>
        /// <returns>Background color.</returns>
        private Color GetEntryBackgroundColor(string text)
        {
            // Whitespace-only text counts as empty and gets the empty-field color.
            if (!string.IsNullOrWhiteSpace(text))
            {
                return Color.White;
            }

            // Throws if the app resources lack "OPEmptyEntryBackgroundColor" or hold a value of
            // another type.
            return (Color)Application.Current.Resources["OPEmptyEntryBackgroundColor"];
        }
    }
}
