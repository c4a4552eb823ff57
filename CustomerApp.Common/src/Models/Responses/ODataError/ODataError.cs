/*
 * Mirrors the OData error shape. An error has a code, target and message, and may nest further
 * errors in Details. It may also carry a chain of inner errors, each linking to the next through
 * its own InnerError until one is null.
 */
namespace CustomerApp.Common.Models.Responses.ODataError
{
    public class ODataError
    {
        public string Code { get; set; }
        public string Target { get; set; }

        public string Message { get; set; }

        public ODataError[] Details { get; set; }

        public ODataInnerError InnerError { get; set; }
    }

    public class ODataInnerError
    {
        public string Code { get; set; }
        public string Message { get; set; }
        public ODataInnerError InnerError { get; set; }
    }
}
