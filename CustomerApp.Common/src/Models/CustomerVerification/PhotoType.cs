/*
 * Names the photo: licence front, licence back or face. DriverLicenseFront is 0, the default.
 */
namespace CustomerApp.Common.Models.CustomerVerification
{
    public enum PhotoType
    {
        DriverLicenseFront,
        DriverLicenseBack,
        Face
    }
}
