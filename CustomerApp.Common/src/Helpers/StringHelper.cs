using System.Linq;
using System.Text.RegularExpressions;

namespace CustomerApp.Common.Helpers
{
    /// <summary>
    /// Checks on what the user types into the account forms. Null or empty input is never valid.
    /// </summary>
    public static class StringHelper
    {
        private const string EmailPattern = @"^(([^<>()\[\]\.,;:\s@""]+(\.[^<>()\[\]\.,;:\s@""]+)*)|("".+""))@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}])|(([a-zA-Z\-0-9]+\.)+[a-zA-Z]{2,}))$";

        /// <summary>
        /// Ten digits in 3-3-4 groups, with optional parentheses, separators and a one- or
        /// two-digit "+" prefix followed by a space. "+1 (555) 123-4567" and "5551234567" pass.
        /// </summary>
        private const string PhonePattern = @"^(\+\d{1,2}\s)?\(?\d{3}\)?[\s.-]?\d{3}[\s.-]?\d{4}$";

        public static bool IsValidEmailAddress(this string email)
        {
            return !string.IsNullOrWhiteSpace(email) && Regex.IsMatch(email.Trim(), EmailPattern);
        }

        public static bool IsValidPhoneNumber(this string phoneNumber)
        {
            return !string.IsNullOrWhiteSpace(phoneNumber) && Regex.IsMatch(phoneNumber.Trim(), PhonePattern);
        }

        /// <summary>
        /// Returns the message of the first rule the password breaks, in the order the password
        /// form lists them, or an empty string when it keeps them all.
        /// </summary>
        public static string IsValidPassword(this string password)
        {
            if (string.IsNullOrEmpty(password) || password.Length < 6)
                return "Password must have at least 6 characters";

            if (!password.Any(char.IsLower))
                return "Password must have at least one lowercase character";

            if (!password.Any(char.IsUpper))
                return "Password must have at least one uppercase character";

            if (!password.Any(char.IsDigit))
                return "Password must have at least one number";

            if (password.All(char.IsLetterOrDigit))
                return "Password must have at least one special character";

            return string.Empty;
        }

        /// <summary>
        /// The account service sends its flags as text: "True" or "true" give true; null, empty
        /// or anything else give false.
        /// </summary>
        public static bool StringToBool(string value)
        {
            return bool.TryParse(value, out var result) && result;
        }
    }
}
