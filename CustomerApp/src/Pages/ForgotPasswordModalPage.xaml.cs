/*
 * Code-behind for a forgot-password modal: each Entry wired to this handler turns a shared
 * resource color while blank or whitespace-only, otherwise white.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CustomerApp.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ForgotPasswordModalPage
	{
		public ForgotPasswordModalPage ()
		{
			InitializeComponent();
		}

        private void Entry_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            if (sender is Entry textBox)
            {
                textBox.BackgroundColor = GetEntryBackgroundColor(textBox.Text);
            }
        }

	    private Color GetEntryBackgroundColor(string text)
	    {
	        // The resource is looked up on every text change, so the application's resources must
	        // define this key.
	        return string.IsNullOrWhiteSpace(text) ? 
	            (Color)Application.Current.Resources["OPEmptyEntryBackgroundColor"] : 
	            Color.White;
	    }
	}
}
