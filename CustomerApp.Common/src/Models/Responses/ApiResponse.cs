/*
 * Reads a generic API reply: a succeeded flag, which is false when absent, and a list of errors.
 * Each error has a code and a description.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace CustomerApp.Common.Models.Responses
{
    public class ApiResponse
    {
        [JsonProperty("succeeded")]
        public bool Succeeded { get; set; }

        [JsonProperty("errors")]
        public IEnumerable<ApiResponseError> Errors { get; set; }
    }

    public class ApiResponseError
    {
        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }
    }
}
