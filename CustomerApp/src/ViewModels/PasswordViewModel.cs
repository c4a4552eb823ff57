/*
 * Holds a password entry's state: the text, whether it is masked, and five requirement flags. The
 * Password setter recomputes every flag and then announces the combined IsEmailValid result, so a
 * bound view gets each rule's state and the overall verdict as the user types. ResetAll goes
 * through that same setter, so clearing the text also clears the flags.
 */
using System.Linq;
using System.Windows.Input;
using MvvmHelpers;
using Xamarin.Forms;

namespace CustomerApp.ViewModels
{
    /// <summary>
    /// Backs PasswordView: the password, its show/hide toggle and the five requirement flags,
    /// which are worked out again whenever the password changes.
    /// </summary>
    public class PasswordViewModel : ObservableObject
    {
        string _password;
        public string Password
        {
            get => _password;
            set
            {
                // SetProperty returns false when the value is unchanged, so setting the same text
                // again skips the recomputation and raises no notifications.
                if (!SetProperty(ref _password, value))
                    return;

                // Null is treated as empty, so each flag turns false rather than throwing.
                var text = value ?? string.Empty;
                IsCharLengthVerified = text.Length >= 6;
                IsLowerCaseVerified = text.Any(char.IsLower);
                IsUpperCaseVerified = text.Any(char.IsUpper);
                IsNumberVerified = text.Any(char.IsDigit);
                // Any character that is not a letter or digit counts, spaces and punctuation
                // included; for example "Abc12!" sets all five flags true, while "Abc123" fails
                // only this one.
                IsSpecialCharVerified = text.Any(c => !char.IsLetterOrDigit(c));
                // IsEmailValid has no backing field, so its change has to be raised by hand, and
                // only after the five flags above hold their new values.
                OnPropertyChanged(nameof(IsEmailValid));
            }
        }

        /// <summary>
        /// Starts true, so the password is masked until the toggle command runs.
        /// </summary>
        bool _isPasswordHidden = true;
        public bool IsPasswordHidden
        {
            get => _isPasswordHidden;
            set => SetProperty(ref _isPasswordHidden, value);
        }

        bool _isCharLengthVerified;
        public bool IsCharLengthVerified
        {
            get => _isCharLengthVerified;
            set => SetProperty(ref _isCharLengthVerified, value);
        }

        bool _isLowerCaseVerified;
        public bool IsLowerCaseVerified
        {
            get => _isLowerCaseVerified;
            set => SetProperty(ref _isLowerCaseVerified, value);
        }

        bool _isUpperCaseVerified;
        public bool IsUpperCaseVerified
        {
            get => _isUpperCaseVerified;
            set => SetProperty(ref _isUpperCaseVerified, value);
        }

        bool _isNumberVerified;
        public bool IsNumberVerified
        {
            get => _isNumberVerified;
            set => SetProperty(ref _isNumberVerified, value);
        }

        bool _isSpecialCharVerified;
        public bool IsSpecialCharVerified
        {
            get => _isSpecialCharVerified;
            set => SetProperty(ref _isSpecialCharVerified, value);
        }

        /// <summary>
        /// True when the password meets all five requirements, so callers need not ask for the
        /// rule's message.
        /// </summary>
        public bool IsEmailValid => IsCharLengthVerified && IsLowerCaseVerified && IsUpperCaseVerified && IsNumberVerified && IsSpecialCharVerified;

        /// <summary>
        /// Each read of this property creates a new Command, and that command flips
        /// IsPasswordHidden.
        /// </summary>
        public ICommand ToggleShowPasswordCommand => new Command(() => IsPasswordHidden = !IsPasswordHidden);

        /// <summary>
        /// Empties the password and hides it again.
        /// </summary>
        public void ResetAll()
        {
            // Assigning through the property rather than the field reruns the checks, so all five
            // flags and IsEmailValid go false.
            Password = string.Empty;
            IsPasswordHidden = true;
        }
    }
}
