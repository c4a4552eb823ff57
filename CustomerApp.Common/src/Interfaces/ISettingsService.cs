/*
 * Settings are exposed as get/set properties. Observers get a string through OnPropertyChanged.
 * The values load asynchronously through LoadHelixSettingsAsync and can be invalidated.
 * HandleLogout resets them, and its clearData flag defaults to false.
 */
using CustomerApp.Common.Models;
using System;
using System.Threading.Tasks;

namespace CustomerApp.Common.Interfaces
{
    public interface ISettingsService
    {
        IObservable<string> OnPropertyChanged { get; }
        bool IsMockLocation { get; set; }
        bool InstantAccessEnabled { get; set; }
        InstantAccessHoursObj InstantAccessHours { get; set; }
        bool InstantAccessFastPassDisabled { get; set; }
        bool InstantAccessDriversLicenseConfirmationEnabled { get; set; }
        bool ShowCloseToNearbyProperty { get; set; }
        string MobilePhoneVerification { get; set; }
        int FeedbackDelayMinutes { get; set; }
        IdentityVerificationFriendlyPhotoError[] IdentityVerificationFriendlyPhotoErrors { get; set; }
        Task LoadHelixSettingsAsync();
        void Invalidate();
        void HandleLogout(bool clearData = false);
    }
}
