/*
 * A reusable Xamarin.Forms content view that exposes a label, a value, a contact-button flag, and
 * phone and email commands as bindable properties for a parent page to bind from XAML. Each CLR
 * property wraps GetValue and SetValue on its BindableProperty. Its setter skips values equal to
 * the current one, then calls OnPropertyChanged with its own name. XAML bindings call SetValue
 * directly, so that guard runs only when code assigns the CLR property.
 */
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CustomerApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SellerAgentView : ContentView
    {
        /// <summary>
        /// The empty-string default makes Value read as "" rather than null until something sets
        /// it.
        /// </summary>
        public static readonly BindableProperty ValueProperty =
            BindableProperty.Create(
                nameof(Value),
                typeof(string),
                typeof(SellerAgentView),
                string.Empty);

        public static readonly BindableProperty LabelProperty =
            BindableProperty.Create(
                nameof(Label),
                typeof(string),
                typeof(SellerAgentView),
                string.Empty);

        /// <summary>
        /// Defaults to false until a binding or setter changes it.
        /// </summary>
        public static readonly BindableProperty ShowContactButtonsProperty =
            BindableProperty.Create(
                nameof(ShowContactButtons),
                typeof(bool),
                typeof(SellerAgentView),
                false);

        /// <summary>
        /// The null default means there is no phone command until one is bound.
        /// </summary>
        public static readonly BindableProperty PhoneCommandProperty =
            BindableProperty.Create(
                nameof(PhoneCommand),
                typeof(ICommand),
                typeof(SellerAgentView),
                null);

        public static readonly BindableProperty EmailCommandProperty =
            BindableProperty.Create(
                nameof(EmailCommand),
                typeof(ICommand),
                typeof(SellerAgentView),
                null);

        public SellerAgentView()
        {
            // Loads the compiled XAML, which must happen before any named element from the markup
            // is used.
            InitializeComponent();
        }

        public string Label
        {
            get { return (string)GetValue(LabelProperty); }
            set
            {
                // This uses an ordinal comparison, so assigning identical text skips both SetValue
                // and the extra notification.
                if (string.Equals(Label, value))
                    return;
                SetValue(LabelProperty, value);
                OnPropertyChanged();
            }
        }

        public string Value
        {
            get { return (string)GetValue(ValueProperty); }
            set
            {
                if (string.Equals(Value, value))
                    return;
                SetValue(ValueProperty, value);
                OnPropertyChanged();
            }
        }

        public bool ShowContactButtons
        {
            get { return (bool)GetValue(ShowContactButtonsProperty); }
            set
            {
                if (ShowContactButtons == value)
                    return;
                SetValue(ShowContactButtonsProperty, value);
                OnPropertyChanged();
            }
        }

        public ICommand PhoneCommand
        {
            get { return (ICommand)GetValue(PhoneCommandProperty); }
            set
            {
                // Commands compare by reference unless their type overrides Equals. Two nulls
                // compare equal, so clearing an already-null command does nothing.
                if (Equals(PhoneCommand, value))
                    return;
                SetValue(PhoneCommandProperty, value);
                OnPropertyChanged();
            }
        }

        public ICommand EmailCommand
        {
            get { return (ICommand)GetValue(EmailCommandProperty); }
            set
            {
                if (Equals(EmailCommand, value))
                    return;
                SetValue(EmailCommandProperty, value);
                OnPropertyChanged();
            }
        }
    }
}
