using System;
using CustomerApp.Common.Models;
using Newtonsoft.Json;

namespace CustomerApp.Common.Converters
{
    /// <summary>
    /// Reads and writes a listing id as its text, e.g. "op-123", through DispositionId.Parse and
    /// ToString. A JSON null reads as null for a nullable id and as Empty otherwise.
    /// </summary>
    public class DispositionIdConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(DispositionId) || objectType == typeof(DispositionId?);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null && objectType == typeof(DispositionId?))
            {
                return null;
            }

            return DispositionId.Parse(reader.Value?.ToString());
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteValue(value.ToString());
        }
    }
}
