using System;
using Newtonsoft.Json.Converters;

namespace CustomerApp.Converters
{
    /// <summary>
    /// Reads and writes DateTimeOffset values as ISO 8601 text with a fixed number of fraction
    /// digits and the offset.
    /// </summary>
    public class FixedIsoDateTimeOffsetConverter : IsoDateTimeConverter
    {
        public FixedIsoDateTimeOffsetConverter()
        {
            DateTimeFormat = "yyyy-MM-ddTHH:mm:ss.fffzzz";
        }

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(DateTimeOffset) || objectType == typeof(DateTimeOffset?);
        }
    }
}
