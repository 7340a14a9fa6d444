/*
 * Incoming server reply with a message type, a payload and a success flag. GetResponse turns JSON
 * into an instance and returns null on null input or any parse error.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Server response to client request.
/// </summary>
public class ServerResponseMessage
{
    [JsonProperty("message_type")]
    public ServerMessageType MessageType;

    /// <summary>
    /// Typed as object, so Newtonsoft fills it with JToken values such as JObject, and callers must
    /// convert them further.
    /// </summary>
    [JsonProperty("data")]
    public object Data;

    [JsonProperty("success")]
    public bool Success;

    [JsonConstructor]
    public ServerResponseMessage()
    {

    }

    /// <summary>
    /// Deserialize a server response message.
    /// </summary>
    public static ServerResponseMessage GetResponse(string data)
    {
        if (data == null)
        {
            return null;
        }

        ServerResponseMessage container = null;

        // Any parsing exception is logged and turned into a null return, so callers check for null
        // instead of catching.
        try
        {
            container = JsonConvert.DeserializeObject<ServerResponseMessage>(data);
        }
        catch (Exception e)
        {
            Debug.LogError("Error loading container from server data!");
            Debug.Log(e.StackTrace);

            return null;
        }

        return container;
    }
}
