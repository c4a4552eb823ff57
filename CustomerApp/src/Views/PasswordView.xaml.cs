/*
 * A password input view whose bindable properties control a verification section, a lock icon and
 * the hint text, so XAML or bindings can set them. When the view itself gets focus, it passes
 * focus to its inner password entry. As the entry's text changes, its background turns white for
 * real input and takes an application resource color when the text is empty or only whitespace.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CustomerApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PasswordView : ContentView
    {
        /// <summary>
        /// Defaults to false and registers no change callback.
        /// </summary>
        public static readonly BindableProperty IsVerificationSectionShownProperty =
            BindableProperty.Create(nameof(IsVerificationSectionShown),
                                    typeof(bool),
                                    typeof(PasswordView),
                                    false,
                                    propertyChanged: null);

        /// <summary>
        /// Defaults to true, unlike the verification flag.
        /// </summary>
        public static readonly BindableProperty IsLockIconShownProperty =
            BindableProperty.Create(nameof(IsLockIconShown),
                                    typeof(bool),
                                    typeof(PasswordView),
                                    true,
                                    propertyChanged: null);

        /// <summary>
        /// The hint defaults to the literal text "Password" until XAML or a binding replaces it.
        /// </summary>
        public static readonly BindableProperty PasswordHintProperty =
            BindableProperty.Create(nameof(PasswordHint),
                typeof(string),
                typeof(PasswordView),
                "Password",
                propertyChanged: null);
    
        public PasswordView()
        {
            InitializeComponent();
            // Focus given to the container is forwarded, so callers can focus the view without
            // reaching the inner entry.
            Focused += PasswordView_Focused;
        }

        void PasswordView_Focused(object sender, FocusEventArgs e)
        {
            Signup_Entry_Password.Focus();
        }

        public bool IsVerificationSectionShown {
            get => (bool)GetValue(IsVerificationSectionShownProperty);
            set {
                // An unchanged value returns early, which skips both the store and the extra
                // change notification.
                if (IsVerificationSectionShown == value) {
                    return;
                }
                SetValue(IsVerificationSectionShownProperty, value);
                OnPropertyChanged();
            }
        }
    
        public bool IsLockIconShown {
            get => (bool)GetValue(IsLockIconShownProperty);
            set {
                if (IsLockIconShown == value) {
                    return;
                }
                SetValue(IsLockIconShownProperty, value);
                OnPropertyChanged();
            }
        }

        public string PasswordHint {
            get => (string)GetValue(PasswordHintProperty);
            set {
                // string.Equals handles null on either side, so setting null over null is treated
                // as no change.
                if (string.Equals(PasswordHint, value)) {
                    return;
                }
                SetValue(PasswordHintProperty, value);
                OnPropertyChanged();
            }
        }

        void Entry_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // Senders that are not an Entry are ignored.
            if(sender is Entry entry)
            {
                entry.BackgroundColor = GetEntryBackgroundColor(entry.Text);
            }
        }

        Color GetEntryBackgroundColor(string text)
        {
            // For example, "   " counts as empty and gets the resource color, while "abc" gets
            // white.
            if (!string.IsNullOrWhiteSpace(text))
                return Color.White;
            // The application resources must hold a Color under this key, or the lookup or cast
            // throws.
            return (Color) Application.Current.Resources["OPEmptyEntryBackgroundColor"];
        }
    }
}
