/*
 * Result kinds with explicit values. Validation aliases ValidationError, so both equal 5.
 */
namespace CustomerApp.Common.Models
{
    public enum ResultTypes
    {
        Success = 0,
        Error = 1,
        Ignored = 2,
        NotFound = 3,
        NotImplemented = 4,
        ValidationError = 5,
        Other = 6,
        Validation = ValidationError
    }
}
