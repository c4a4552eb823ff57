/*
 * Reports whether a driver's license is confirmed, along with an array of image verification
 * steps.
 */
namespace CustomerApp.Common.Models.CustomerVerification
{
    public class DriversLicenseConfirmationStatus
    {
        public bool DriversLicenseConfirmed { get; set; }

        public ImageVerificationStep[] ImageVerificationSteps { get; set; }
    }
}
