/*
 * Serializes a signup form to JSON with camelCase keys. It carries name, email, password and phone
 * number, an agent flag with an agent id, and flags asking for email and phone confirmations. It
 * also holds the success and failure URLs for email confirmation.
 */
using Newtonsoft.Json;

namespace CustomerApp.Common.Models
{
    public class SignupRequest
    {
        [JsonProperty("firstName")]
        public string FirstName { get; set; }

        [JsonProperty("lastName")]
        public string LastName { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("password")]
        public string Password { get; set; }

        /// <summary>
        /// A bool in code, but written under the key agent rather than isAgent.
        /// </summary>
        [JsonProperty("agent")]
        public bool IsAgent { get; set; }

        [JsonProperty("agentId")]
        public string AgentId { get; set; }

        [JsonProperty("phoneNumber")]
        public string PhoneNumber { get; set; }

        [JsonProperty("sendEmailConfirmation")]
        public bool SendEmailConfirmation { get; set; }

        [JsonProperty("sendPhoneNumberConfirmation")]
        public bool SendPhoneNumberConfirmation { get; set; }

        [JsonProperty("confirmEmailSuccessUrl")]
        public string ConfirmEmailSuccessUrl { get; set; }

        [JsonProperty("confirmEmailFailureUrl")]
        public string ConfirmEmailFailureUrl { get; set; }
    }
}
