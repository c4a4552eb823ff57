using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CustomerApp.Views
{
    /// <summary>
    /// Custom View containing the logo and back-button.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LogoTitleView : ContentView
    {
        /// <summary>
        /// Create a new instance of <see cref="LogoTitleView"/>.
        /// </summary>
        public LogoTitleView()
        {
            // Loads the XAML grid: the logo sits in the star column, with two empty 30-unit
            // columns on its right.
            InitializeComponent();
        }
    }
}
