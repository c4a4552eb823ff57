/*
 * Outcome codes numbered implicitly from Success = 0. Ok aliases Success, so the two compare equal
 * and default is Success.
 */
namespace CustomerApp.Common.Models.Enums
{
    public enum ResponseCode
    {
        Success,
        NotConnected,
        Unauthorized,
        Error,
        ConfigurationError,
        BackendNotFound,
        ApiError,
        Forbidden,
        BadRequest,
        InvalidUrl,
        InternalServerError,
        Unknown,
        Ok = Success
    }
}
