/*
 * Envelope for an OData error reply, whose single Error member holds the top-level error.
 */
namespace CustomerApp.Common.Models.Responses.ODataError
{
    public class ODataErrorResponse
    {
        public ODataError Error { get; set; }
    }
}
