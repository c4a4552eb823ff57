/*
 * Reads a user profile from JSON where the agent, email, phone and licence confirmation flags
 * arrive as strings. The derived boolean properties convert them with StringHelper.StringToBool
 * and carry IgnoreDataMember.
 */
using CustomerApp.Common.Helpers;
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace CustomerApp.Common.Models
{
    public class UserInfo
    {
        [JsonProperty("Customer")]
        public string Customer { get; set; }

        [JsonProperty("firstName")]
        public string FirstName { get; set; }

        [JsonProperty("lastName")]
        public string LastName { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("emailConfirmed")]
        public string EmailConfirmed { get; set; }

        [JsonProperty("phoneNumber")]
        public string PhoneNumber { get; set; }

        [JsonProperty("phoneNumberConfirmed")]
        public string PhoneNumberConfirmed { get; set; }

        [JsonProperty("agent")]
        public string Agent { get; set; }

        [JsonProperty("agentId")]
        public string AgentId { get; set; }

        [JsonProperty("driversLicenseConfirmed")]
        public string DriversLicenseConfirmed { get; set; }

        [IgnoreDataMember]
        public bool IsAgent => StringHelper.StringToBool(Agent);

        [IgnoreDataMember]
        public bool IsEmailConfirmed => StringHelper.StringToBool(EmailConfirmed);

        [IgnoreDataMember]
        public bool IsPhoneNumberConfirmed => StringHelper.StringToBool(PhoneNumberConfirmed);

        /// <summary>
        /// String concatenation treats null as empty, so FirstName "Ann" with LastName null gives
        /// "Ann ", and two nulls give a single space.
        /// </summary>
        [IgnoreDataMember]
        public string FullName => FirstName + " " + LastName;

        [IgnoreDataMember]
        public bool HasVerifiedIdentification => StringHelper.StringToBool(DriversLicenseConfirmed);
    }
}
