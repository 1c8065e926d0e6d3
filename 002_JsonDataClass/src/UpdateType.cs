using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;

namespace JsonDataClass
{
    /// <summary>
    /// Update actions. Newtonsoft.Json does not read a JsonConverter set on an enum member, only
    /// one on the property, field, class or parameter that holds the value. EnumMember sets the
    /// string form when a converter is applied to the enum.
    /// </summary>
    public enum UpdateType
    {
        [EnumMember(Value = "Update")]
        [JsonConverter(typeof(StringEnumConverter))]
        Update = 0,
        [EnumMember(Value = "Cancel")]
        [JsonConverter(typeof(StringEnumConverter))]
        Cancel = 1,
        [EnumMember(Value = "Close")]
        [JsonConverter(typeof(StringEnumConverter))]
        Close = 2,
        /// <summary>
        /// Posting is serialized as "Unknown" wherever EnumMember values are used, so the text
        /// "Posting" does not round-trip.
        /// </summary>
        [EnumMember(Value = "Unknown")]
        [JsonConverter(typeof(StringEnumConverter))]
        Posting = 3,
        /// <summary>
        /// These members have no EnumMember, so a string converter writes their plain names.
        /// </summary>
        Deactivate = 4,
        Reactivate = 5
    }
}
