/*
 * Popup page that logs an event with no properties each time it appears or disappears, through a
 * logger resolved from the FreshIOC container.
 */
using System.Collections.Generic;

using Concrete.Mobile.Logging.Abstractions;

using FreshMvvmExtended;

using Rg.Plugins.Popup.Pages;

using Xamarin.Forms.Xaml;

namespace CustomerApp.Pages {
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class UserSafetyModalPage : PopupPage {

    /// <summary>
    /// Resolved during construction, so a logger must be registered before the page is created.
    /// </summary>
    private readonly ILogger _logger = FreshIOC.Container.Resolve<ILogger>();
    public UserSafetyModalPage() {
      this.InitializeComponent();
    }

    protected override void OnAppearing() {
      base.OnAppearing();
      _logger.Log("UserSafetyModalPageAppearing", (IDictionary<string, string>)null);
    }

    protected override void OnDisappearing() {
      base.OnDisappearing();
      _logger.Log("UserSafetyModalPageDisappearing", (IDictionary<string, string>)null);
    }
  }
}
