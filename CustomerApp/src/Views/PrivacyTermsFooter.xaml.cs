/*
 * A footer view with two bindable command properties, for terms of use and privacy policy. The
 * constructor sets each to a command that opens a fixed web page through the IBrowser service,
 * which is looked up in the FreshIOC container. Because the properties are bindable, a parent can
 * replace either command with its own.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using FreshMvvmExtended;
using Xamarin.Essentials.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CustomerApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrivacyTermsFooter : ContentView
    {
        public static readonly BindableProperty TosCommandProperty =
            BindableProperty.Create(
                propertyName: "TosCommand",
                returnType: typeof(ICommand),
                declaringType: typeof(PrivacyTermsFooter),
                defaultValue: null,
                defaultBindingMode: BindingMode.OneWay);

        public static readonly BindableProperty PrivacyCommandProperty =
            BindableProperty.Create(
                propertyName: "PrivacyCommand",
                returnType: typeof(ICommand),
                declaringType: typeof(PrivacyTermsFooter),
                defaultValue: null,
                defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// Resolved from the container on every access rather than cached, so IBrowser must be
        /// registered before either command runs.
        /// </summary>
        private IBrowser _browser => FreshIOC.Container.Resolve<IBrowser>();

        public PrivacyTermsFooter()
        {
            InitializeComponent();
            // Set after InitializeComponent; a later local value or binding on these properties
            // replaces the defaults.
            PrivacyCommand = new Command(async () => await GoToPrivacyPolicyAsync());
            TosCommand = new Command(async () => await GoToTOSAsync());
        }

        public ICommand TosCommand
        {
            get => (ICommand)GetValue(TosCommandProperty);
            set
            {
                // An equal value returns early, so no set or change notification happens.
                if (Equals(TosCommand, value)) return;
                SetValue(TosCommandProperty, value);
                OnPropertyChanged(nameof(TosCommand));
            }
        }

        public ICommand PrivacyCommand
        {
            get => (ICommand)GetValue(PrivacyCommandProperty);
            set
            {
                if (Equals(PrivacyCommand, value)) return;
                SetValue(PrivacyCommandProperty, value);
                OnPropertyChanged(nameof(PrivacyCommand));
            }
        }

        private async Task GoToPrivacyPolicyAsync()
        {
            // Any exception thrown by OpenAsync propagates into the command's async lambda.
            await _browser.OpenAsync(new Uri("https://www.homeseller.example/privacy-policy"));
        }

        private async Task GoToTOSAsync()
        {
            await _browser.OpenAsync(new Uri("https://www.homeseller.example/terms-of-use"));
        }
    }
}
