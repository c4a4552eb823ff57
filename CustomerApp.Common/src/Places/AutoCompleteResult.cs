/*
 * Builds an autocomplete response holding a status and a list of predictions from a JObject. It
 * derives from EventArgs, so it can be passed straight to event handlers.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace CustomerApp.Common.Places
{
    public class AutoCompleteResult : EventArgs
    {
       

        [JsonProperty("status")]
        public string Status { get; set; }

     
        [JsonProperty("predictions")]
        public List<AutoCompletePrediction> AutoCompletePlaces { get; set; }

        public static AutoCompleteResult FromJson(JObject result)
        {
            var ret = new AutoCompleteResult
            {
                Status = result["status"]?.Value<string>(),
                AutoCompletePlaces = new List<AutoCompletePrediction>()
            };

            // A missing "predictions" key leaves an empty list rather than null.
            var array = result["predictions"]?.Value<JArray>();
            if (array == null)
                return ret;

            foreach (var place in array)
            {
                // A null array element is passed on as null to AutoCompletePrediction.FromJson.
                ret.AutoCompletePlaces.Add(AutoCompletePrediction.FromJson(place?.Value<JObject>()));
            }

            return ret;
        }
    }
}
