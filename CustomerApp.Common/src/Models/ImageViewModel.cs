/*
 * Image upload details bound to camelCase JSON keys through JsonProperty, with no logic.
 * RequestKey is a Guid, so Newtonsoft.Json rejects a requestKey value that is not in GUID form.
 */
using System;
using System.Net.NetworkInformation;
using CustomerApp.Common.Models.Enums;
using Newtonsoft.Json;

namespace CustomerApp.Common.Models
{
    public class ImageViewModel
    {
        [JsonProperty("id")]
        public int Id { set; get; }

        [JsonProperty("imageCount")]
        public int ImageCount { set; get; }

        [JsonProperty("comments")]
        public string Comments { set; get; }

        [JsonProperty("uploadType")]
        public string UploadType { set; get; }

        [JsonProperty("maxImageUploads")]
        public int MaxImageUploads { get; set; }

        [JsonProperty("requestKey")]
        public Guid RequestKey { get; set; }
    }
}
