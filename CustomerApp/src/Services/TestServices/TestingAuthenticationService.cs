/*
 * Provides an AuthenticationService subclass for tests whose licence check returns an already
 * completed unconfirmed status built in place, without awaiting or calling the base
 * implementation.
 */
using CustomerApp.Common.Api;
using CustomerApp.Common.Helpers;
using CustomerApp.Common.Interfaces;
using CustomerApp.Common.Models.CustomerVerification;
using FormsToolkit;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using Xamarin.Essentials.Interfaces;
using IPreferences = CustomerApp.Common.Helpers.IPreferences;

namespace CustomerApp.Services.TestServices
{
    /// <summary>
    /// The attribute keeps this test-only subclass out of code coverage figures.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class TestingAuthenticationService : AuthenticationService
    {
        /// <summary>
        /// Passes all seven dependencies to the base constructor unchanged and keeps no state of
        /// its own. Because of the alias above, preferences is the app's own IPreferences, not the
        /// Xamarin.Essentials one.
        /// </summary>
        public TestingAuthenticationService(ITokenService tokenService, ISettingsService settingsService, ISecureStorage secureStorage, IMonkeyCache monkeyCache, ICustomerAppAuthApi customerAppAuthApi, IPreferences preferences, IMessagingService messagingService) : base(tokenService, settingsService, secureStorage, monkeyCache, customerAppAuthApi, preferences, messagingService)
        {
        }

        /// <summary>
        /// This always reports the licence as unconfirmed, so confirmation-dependent flows can be
        /// exercised. Every other member keeps the base behaviour.
        /// </summary>
        public override Task<DriversLicenseConfirmationStatus> CheckDriversLicenseConfirmationAsync() =>
            Task.FromResult(new DriversLicenseConfirmationStatus { DriversLicenseConfirmed = false });
    }
}
