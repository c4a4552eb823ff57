/*
 * Holds signup reply entries, each a code and description read from the code and description keys.
 * Its IsError flag is marked with IgnoreDataMember as outside the serialized data.
 */
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace CustomerApp.Common.Models
{
    public class SignupResponse
    {
        public SignupResponseData[] SignupResponseData { get; set; }

        [IgnoreDataMember]
        public bool IsError { get; set; }
    }

    public class SignupResponseData
    {
        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }
    }
}
