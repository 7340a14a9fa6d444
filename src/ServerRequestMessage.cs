/*
 * Outgoing request with a message type and a string payload, serialized to JSON with the keys
 * "message_type" and "data".
 */
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Client request message.
/// </summary>
public class ServerRequestMessage
{
    [JsonProperty("message_type")]
    public ServerMessageType MessageType;

    /// <summary>
    /// Data is a string, so any structured payload must be serialized to text before it is assigned
    /// and is sent as a quoted JSON string.
    /// </summary>
    [JsonProperty("data")]
    public string Data;

    public ServerRequestMessage( ServerMessageType messageType)
    {
        MessageType = messageType;
    }

    /// <summary>
    /// Serialize message to json.
    /// </summary>
    public string ToJson()
    {
        string json = JsonConvert.SerializeObject(this);
        return json;
    }

    /// <summary>
    /// Deserialize container from message json.
    /// </summary>
    public static T ContainerFromJson<T>(string json)
    {
        // Generic helper for reading any container type from JSON; Newtonsoft exceptions are not
        // caught here.
        T container = JsonConvert.DeserializeObject<T>(json);
        return container;
    }
}
