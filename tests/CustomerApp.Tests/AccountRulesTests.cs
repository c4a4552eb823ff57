/*
 * Unit checks of the string validators for e-mail, phone and password, of the text-to-bool flags
 * on UserInfo, and of the Result factory for a validation failure.
 */
using CustomerApp.Common.Helpers;
using CustomerApp.Common.Models;
using Xunit;

namespace CustomerApp.Tests
{
    /// <summary>
    /// The checks behind sign-up, password changes and the account flags.
    /// </summary>
    public class AccountRulesTests
    {
        [Fact]
        public void IsValidEmailAddress_NeedsAUserAndADottedDomain()
        {
            Assert.True("ann.lee@mail.example.com".IsValidEmailAddress());
            Assert.False("ann.lee@localhost".IsValidEmailAddress());
        }

        [Fact]
        public void IsValidPhoneNumber_NeedsTenDigitsInThreeThreeFourGroups()
        {
            Assert.True("+1 (555) 123-4567".IsValidPhoneNumber());
            Assert.False("555-1234".IsValidPhoneNumber());
        }

        [Fact]
        public void IsValidPassword_ReportsTheFirstBrokenRule()
        {
            // The input has lowercase letters, a digit and a symbol but no capital, so the
            // uppercase rule is the one that fails; the exact message text is compared.
            Assert.Equal("Password must have at least one uppercase character", "abcdef1!".IsValidPassword());
        }

        [Fact]
        public void IsValidPassword_AllRulesKept_GivesNoMessage()
        {
            // Success is reported as an empty string, not null, and seven characters are enough,
            // so any minimum length the rules set is at most seven.
            Assert.Equal(string.Empty, "Abcde1!".IsValidPassword());
        }

        [Fact]
        public void UserInfo_ReadsTheTextFlags()
        {
            // The confirmation flags are stored as text: "True" reads as true and "False" as
            // false, and IsAgent is false when its source is left unset.
            var user = new UserInfo { EmailConfirmed = "True", PhoneNumberConfirmed = "False" };

            Assert.True(user.IsEmailConfirmed);
            Assert.False(user.IsPhoneNumberConfirmed);
            Assert.False(user.IsAgent);
        }

        [Fact]
        public void Result_ValidationFailure_KeepsTheServerMessage()
        {
            // A failed validation result keeps the message array as given, so the text can be
            // shown to the user unchanged.
            var result = Result.Create(false, ResultTypes.Validation, new[] { "A tag with this name already exists." });

            Assert.False(result.Successful);
            Assert.Equal(new[] { "A tag with this name already exists." }, result.Messages);
        }
    }
}
