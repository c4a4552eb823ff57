/*
 * Holds one address component parsed from a JSON object with long_name, short_name and types. The
 * types are copied into a read-only list.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;

namespace CustomerApp.Common.Places
{
    public class AddressComponent
    {
        public string LongName { get; }
        public string ShortName { get; }

        public IReadOnlyCollection<string> Types { get; }

        public static AddressComponent FromJSON(Newtonsoft.Json.Linq.JObject json)
        {
            // Unlike AutoCompleteResult.FromJson, no null-conditional access is used here, so all
            // three keys are expected to be present.
            return new AddressComponent(json["long_name"].Value<string>(), json["short_name"].Value<string>(), json["types"].Value<JArray>().Select(p => p.Value<string>()));
        }

        public AddressComponent(string longcomp, string shortcomp, IEnumerable<string> types)
        {
            this.LongName = longcomp;
            this.ShortName = shortcomp;
            // ToList copies the sequence, so later changes to the caller's collection do not show
            // through; a null sequence throws.
            this.Types = types.ToList().AsReadOnly();
        }

        public override string ToString()
        {
            // LongName is used first; an empty or whitespace one falls back to ShortName, and ""
            // is returned when both are null.
            if (!string.IsNullOrWhiteSpace(LongName))
                return LongName;

            return ShortName ?? string.Empty;
        }
    }
}
