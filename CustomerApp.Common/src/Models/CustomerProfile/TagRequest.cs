/*
 * Carries a single tag name, the only data this request type holds.
 */
namespace CustomerApp.Common.Models.CustomerProfile
{
    public class TagRequest
    {
        public string TagName { get; set; }
    }
}
