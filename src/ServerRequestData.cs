/*
 * Base for request payloads. ToJson serialises the runtime subclass with its JsonProperty names,
 * and ContainerFromJson parses JSON into any requested type.
 */
using Newtonsoft.Json;
/// <summary>
/// Class <c>ServerRequestData</c> is a base class for all request data
/// containers used to provide data in requests to the server. Inherit
/// from this class when defining containers used in the creation of
/// ServerRequestMessages.
/// </summary>
public class ServerRequestData {
    public ServerRequestData() {
        // default constructor
    }

    /// <summary>
    /// Method <c>ToJson</c> is a helper method to serialise a container into JSON.
    /// </summary>
    /// <returns>This container serialised into a JSON string</returns>
    public string ToJson() {
        // Serialises this instance through its runtime type, so the fields of a subclass are
        // included with their JsonProperty names.
        return JsonConvert.SerializeObject(this);
    }

    /// <summary>
    /// Method <c>ContainerFromJson</c> is a utility method that creates containers
    /// from JSON format strings
    /// </summary>
    /// <param name="json">String where the JSON format is used to store sufficient information to build a container from</param>
    /// <returns>Object of type T filled with the relevant data from the incoming JSON string</returns>
    public static T ContainerFromJson<T>(string json) {
        // A generic helper that does not depend on ServerRequestData. Any type T can be parsed
        // through it.
        return JsonConvert.DeserializeObject<T>(json);
    }
}
