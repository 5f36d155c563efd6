/*
 * Stores an object as a JSON string value inside the outer JSON and parses it back on read. For
 * example, AssetMetaData with DataType X is written as the string {\"DataType\":\"X\"}.
 */
using System;
using Newtonsoft.Json;

namespace BriraDor.Unity.Elements.Runtime.Core.Utilities
{
    public class StringTypeJsonConverter : JsonConverter
    {
        public override bool CanRead => true;
        public override bool CanWrite => true;
    
        public override bool CanConvert(Type objectType) => true;

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            JsonSerializerSettings settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore, MissingMemberHandling = MissingMemberHandling.Ignore };
            // The token must be a JSON string or null; any other token type fails the cast.
            string json = (string)reader.Value;

            // A JSON null gives a null field; any other string is parsed into the declared field
            // type.
            return json == null ? null : JsonConvert.DeserializeObject(json, objectType, settings);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            JsonSerializerSettings settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore, MissingMemberHandling = MissingMemberHandling.Ignore };
            // Inner null members are dropped, so the string holds only the values that are set.
            string json = JsonConvert.SerializeObject(value, settings);

            serializer.Serialize(writer, json);
        }
    }
}
