/*
 * Lets callers invalidate a service's cached responses, with an optional key.
 */
namespace CustomerApp.Common.Interfaces
{
    public interface IBaseApiService
    {
        void InvalidateCache(string key = "");
    }
}
