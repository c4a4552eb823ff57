using System.Runtime.Serialization;

namespace CustomerApp.Common.Models.CustomerVerification
{
    public enum FileType
    {
        /// <summary>
        /// Serializers that honour EnumMember write this MIME string, not JPG.
        /// </summary>
        [EnumMember(Value = "image/jpeg")]
        JPG
    }
}
