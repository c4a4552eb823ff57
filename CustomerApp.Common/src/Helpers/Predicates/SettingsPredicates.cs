/*
 * Reports whether a changed setting name belongs to the instant-access group, returning false for
 * null, empty or whitespace names.
 */
using System;

namespace CustomerApp.Common.Helpers.Predicates
{
    public static class SettingsPredicates
    {
        public static bool IsInstantAccessSetting(string propertyName)
        {
            if (string.IsNullOrWhiteSpace(propertyName))
            {
                return false;
            }

            // string.Equals here is ordinal and case-sensitive, so "instantAccessEnabled" does not
            // match.
            return propertyName.Equals("InstantAccessDriversLicenseConfirmationEnabled")
                   || propertyName.Equals("InstantAccessEnabled")
                   || propertyName.Equals("InstantAccessFastPassDisabled")
                   || propertyName.Equals("InstantAccessHours")
                   || propertyName.Equals("MobilePhoneVerification");
        }
    }
}
