/*
 * A single op, path and value entry, with every field a string.
 */
namespace CustomerApp.Common.Models
{
    public class Payload
    {
        public string op { get; set; }
        public string path { get; set; }
        public string value { get; set; }
    }
}
