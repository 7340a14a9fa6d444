/*
 * Reads a JSON object into a dictionary whose keys are enums. A key name the enum does not define
 * becomes the enum value for defaultValue instead of causing an error. Entries are read pairwise
 * until EndObject, and if two entries map to the same key, the first one wins.
 */
using System;
using System.Collections;
using Newtonsoft.Json;

/// <summary>
/// Class <c>DefaultUnknownEnumConverter</c> is a <c>JSONConverter</c> used by
/// the <c>Newtonsoft</c> parser when deserializing a dictionary with an enum
/// as a key. This is used so that if the dictionary contains an enum key that
/// is not known to the game (because it was added in a newer server version)
/// the entry with that enum will be omitted instead of causing an exception.
/// </summary>
public class DefaultUnknownEnumConverter : JsonConverter {
    /// <summary>
    /// The integer that ToEnum turns into the key enum whenever a key name is not defined.
    /// </summary>
    private readonly int defaultValue;

    /// <summary>
    /// Constructor that sets the default value for the converter.
    /// </summary>
    /// <param name="defaultValue">Default value.</param>
    public DefaultUnknownEnumConverter(int defaultValue) {
        this.defaultValue = defaultValue;
    }

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer) {
        if (reader.TokenType == JsonToken.Null) {
            return null;
        }

        // Assumes objectType is a generic dictionary type with exactly a key type and a value
        // type.
        Type keyType = objectType.GetGenericArguments()[0];
        Type valueType = objectType.GetGenericArguments()[1];
        IDictionary dictionary = (IDictionary)Activator.CreateInstance(objectType);
        reader.Read();
        while (reader.TokenType != JsonToken.EndObject) {
            if (reader.TokenType != JsonToken.PropertyName) {
                throw new JsonSerializationException("Unexpected token!");
            }
            // For example, an undefined key "X" becomes Enum.ToObject(keyType, defaultValue), so
            // two undefined keys collapse into the same default key.
            object key = Convert.ChangeType(ToEnum(keyType, reader.Value.ToString()), keyType);
            reader.Read();
            // Takes the raw token value, so only primitive values such as numbers or strings can
            // be converted.
            object value = Convert.ChangeType(reader.Value, valueType);
            try {
                // Keeps the first entry for a key. Later duplicates, including collapsed unknown
                // keys, are dropped.
                if (!dictionary.Contains(key)) {
                    dictionary.Add(key, value);
                }
            }
            catch (Exception) {
                // Sometimes duplicate Key value is being sent, so just ignore it
            }
            reader.Read();
        }
        return dictionary;
    }

    /// <summary>
    /// Accepts any type, so only where the converter is attached decides what it handles.
    /// </summary>
    public override bool CanConvert(Type objectType) {
        return true;
    }

    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) {
        serializer.Serialize(writer, value);
    }

    private object ToEnum(Type type, string value) {
        return Enum.IsDefined(type, value) ? Enum.Parse(type, value) : (Enum)Enum.ToObject(type, defaultValue);
    }
}
