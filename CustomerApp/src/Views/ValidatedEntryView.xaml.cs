/*
 * A Xamarin.Forms view that wraps the XAML-declared textEntry and exposes bindable properties for
 * its text, automation id, placeholder, keyboard, error message and which checks apply. The
 * constructor hooks the entry's events: Completed is re-raised from this view, and each focused
 * text change clears ErrorMessage, reapplies the required-field check and recolours the entry
 * background. The unfocus handler then applies the email or phone format check through
 * StringHelper and leaves its message in ErrorMessage until the next focused edit clears it.
 */
using System;
using CustomerApp.Common.Extensions;
using CustomerApp.Common.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CustomerApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ValidatedEntryView : ContentView
    {
        /// <summary>
        /// TwoWay by default, so edits pushed into EntryText flow back to a bound view-model
        /// property without the binding naming a mode.
        /// </summary>
        public static readonly BindableProperty EntryTextProperty = BindableProperty.Create("EntryText", typeof(string), typeof(ValidatedEntryView), string.Empty, BindingMode.TwoWay);
        public static readonly BindableProperty EntryAutomationIdProperty = BindableProperty.Create("EntryAutomationId", typeof(string), typeof(ValidatedEntryView), string.Empty, BindingMode.TwoWay);
        public static readonly BindableProperty ErrorMessageProperty = BindableProperty.Create("ErrorMessage", typeof(string), typeof(ValidatedEntryView), string.Empty, BindingMode.TwoWay);
        public static readonly BindableProperty PlaceholderProperty = BindableProperty.Create("Placeholder", typeof(string), typeof(ValidatedEntryView), string.Empty, BindingMode.TwoWay);

        public static readonly BindableProperty EntryKeyboardProperty = BindableProperty.Create("EntryKeyboard", typeof(Keyboard), typeof(ValidatedEntryView), Keyboard.Default, BindingMode.TwoWay);
        public static readonly BindableProperty UseEmailValidationProperty = BindableProperty.Create("UseEmailValidation", typeof(bool), typeof(ValidatedEntryView), false, BindingMode.TwoWay);
        public static readonly BindableProperty UsePhoneValidationProperty = BindableProperty.Create("UsePhoneValidation", typeof(bool), typeof(ValidatedEntryView), false, BindingMode.TwoWay);
        /// <summary>
        /// Required validation is on unless turned off, while the email and phone checks are
        /// opt-in.
        /// </summary>
        public static readonly BindableProperty UseRequiredValidationProperty = BindableProperty.Create("UseRequiredValidation", typeof(bool), typeof(ValidatedEntryView), true, BindingMode.TwoWay);

        /// <summary>
        /// Raised when the user finishes editing the inner entry, with this view as sender.
        /// </summary>
        public event EventHandler<EventArgs> Completed;

        public ValidatedEntryView()
        {
            InitializeComponent();

            // InitializeComponent must run first, because textEntry is only assigned by the
            // generated XAML loader.
            textEntry.TextChanged += Entry_OnTextChanged;
            textEntry.Completed += TextEntryOnCompleted;
        }

        void TextEntryOnCompleted(object sender, EventArgs args)
        {
            // The null-conditional call makes completion with no subscribers a no-op.
            Completed?.Invoke(this, args);
        }

        public string EntryText
        {
            get => (string)GetValue(EntryTextProperty);
            set
            {
                // Ordinal comparison skips SetValue and the extra notification when the text is
                // unchanged; values set through a binding call SetValue directly and bypass this
                // check.
                if (string.Equals(EntryText, value, StringComparison.Ordinal))
                {
                    return;
                }

                SetValue(EntryTextProperty, value);
                OnPropertyChanged();
            }
        }

        public string EntryAutomationId
        {
            get => (string)GetValue(EntryAutomationIdProperty);
            set
            {
                if (string.Equals(EntryAutomationId, value, StringComparison.Ordinal))
                {
                    return;
                }

                SetValue(EntryAutomationIdProperty, value);
                OnPropertyChanged();
            }
        }

        public string ErrorMessage
        {
            get => (string)GetValue(ErrorMessageProperty);
            set
            {
                if (string.Equals(ErrorMessage, value, StringComparison.Ordinal))
                {
                    return;
                }

                SetValue(ErrorMessageProperty, value);
                OnPropertyChanged();
            }
        }

        public string Placeholder
        {
            get => (string)GetValue(PlaceholderProperty);
            set
            {
                if (string.Equals(Placeholder, value, StringComparison.Ordinal))
                {
                    return;
                }

                SetValue(PlaceholderProperty, value);
                OnPropertyChanged();
            }
        }


        public Keyboard EntryKeyboard
        {
            get => (Keyboard)GetValue(EntryKeyboardProperty);
            set
            {
                if (Equals(EntryKeyboard, value))
                {
                    return;
                }

                SetValue(EntryKeyboardProperty, value);
                OnPropertyChanged();
            }
        }

        public bool UseEmailValidation
        {
            get => (bool)GetValue(UseEmailValidationProperty);
            set 
            {
                if (UseEmailValidation == value)
                {
                    return;
                }
                SetValue(UseEmailValidationProperty, value);
                OnPropertyChanged();
            }
        }

        public bool UsePhoneValidation
        {
            get => (bool)GetValue(UsePhoneValidationProperty);
            set
            {
                if (UsePhoneValidation == value)
                {
                    return;
                }
                SetValue(UsePhoneValidationProperty, value);
                OnPropertyChanged();
            }
        }

        public bool UseRequiredValidation
        {
            get => (bool)GetValue(UseRequiredValidationProperty);
            set
            {
                if (UseRequiredValidation == value)
                {
                    return;
                }
                SetValue(UseRequiredValidationProperty, value);
                OnPropertyChanged();
            }
        }


        void Entry_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // Only a focused entry is validated, so text arriving programmatically, such as from a
            // binding, does not trigger a required-field message.
            if (sender is Entry entry && entry?.IsFocused == true)
            {
                // Cleared first so a message left by the unfocus check disappears as soon as the
                // user types again.
                ErrorMessage = string.Empty;

                if (UseRequiredValidation && EntryText.IsNullOrEmpty())
                {
                    // The placeholder supplies the field name, so a placeholder of "phone number"
                    // gives "Please enter a phone number".
                    ErrorMessage = $"Please enter a {entry.Placeholder}";
                }

                // Colours by the entry's own new text, while the required check above reads
                // EntryText.
                entry.BackgroundColor = GetEntryBackgroundColor(entry.Text);
            }
        }


        Color GetEntryBackgroundColor(string text)
        {
            // Whitespace-only text counts as empty, so "  " gets the empty colour; the resource
            // key must exist in the application resources or the lookup throws.
            return !string.IsNullOrWhiteSpace(text) ? Color.White : (Color)Application.Current.Resources["OPEmptyEntryBackgroundColor"];
        }

        void TextEntry_OnUnfocused(object sender, FocusEventArgs e)
        {
            // Email is checked first; the phone check runs only when email validation is off or
            // the address passed, and a value passing every enabled check leaves ErrorMessage
            // unchanged.
            if (UseEmailValidation && !StringHelper.IsValidEmailAddress(EntryText))
            {
                ErrorMessage = "Please enter a valid email address";
            }
            else if (UsePhoneValidation && !StringHelper.IsValidPhoneNumber(EntryText))
            {
                ErrorMessage = "Please enter a valid phone number";
            }
        }
    }
}
