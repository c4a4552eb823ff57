namespace CustomerApp.Pages {
    using Xamarin.Forms.Xaml;
    
    
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class EmailConfirmedPage : global::Xamarin.Forms.ContentPage {
        
        private readonly Concrete.Mobile.Logging.Abstractions.ILogger _logger = FreshMvvmExtended.FreshIOC.Container.Resolve<Concrete.Mobile.Logging.Abstractions.ILogger>();
        
        public EmailConfirmedPage() {
            this.InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            _logger.Log("EmailConfirmedPageAppearing", null);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            _logger.Log("EmailConfirmedPageDisappearing", null);
        }
    }
}
