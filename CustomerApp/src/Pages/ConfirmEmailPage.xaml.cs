/*
 * Code-behind for a page that loads its compiled XAML and logs an event whenever it appears or
 * disappears, using a logger from the FreshIOC container.
 */
using Concrete.Mobile.Logging.Abstractions;
using FreshMvvmExtended;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CustomerApp.Pages
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class ConfirmEmailPage : ContentPage
  {
    /// <summary>
    /// Resolved when the page is constructed, so ILogger must already be registered in the
    /// container by then.
    /// </summary>
    readonly ILogger _logger = FreshIOC.Container.Resolve<ILogger>();

    public ConfirmEmailPage()
    {
      InitializeComponent();
    }

    protected override void OnAppearing()
    {
      base.OnAppearing();
      _logger.Log("ConfirmEmailPageAppearing");
    }

    protected override void OnDisappearing()
    {
      base.OnDisappearing();
      _logger.Log("ConfirmEmailPageDisappearing");
    }
  }
}
