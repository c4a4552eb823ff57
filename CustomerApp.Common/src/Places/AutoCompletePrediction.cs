using Newtonsoft.Json.Linq;

namespace CustomerApp.Common.Places
{
    /// <summary>
    /// One suggestion of the autocomplete service. MainText is the place itself and
    /// SecondaryText the area it lies in, e.g. "Mesa" and "AZ, USA".
    /// </summary>
    public class AutoCompletePrediction
    {
        public string Description { get; set; }

        public string Place_ID { get; set; }

        public string MainText { get; set; }

        public string SecondaryText { get; set; }

        public static AutoCompletePrediction FromJson(JObject json)
        {
            return new AutoCompletePrediction
            {
                Description = json?["description"]?.Value<string>(),
                Place_ID = json?["place_id"]?.Value<string>(),
                MainText = json?["structured_formatting"]?["main_text"]?.Value<string>(),
                SecondaryText = json?["structured_formatting"]?["secondary_text"]?.Value<string>()
            };
        }
    }
}
