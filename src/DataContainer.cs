using Newtonsoft.Json;

/// <summary>
/// Abstract class to contain data of game objects, invariable to their position and scene.
/// </summary>
public abstract class DataContainer {
    [JsonConstructor]
    public DataContainer () {
    }

    public string ToJson () {
        return JsonConvert.SerializeObject (this);
    }

    public static T ContainerFromJson<T> (string json) {
        return JsonConvert.DeserializeObject<T> (json);
    }

    public virtual void UpdateLoadedContainer () {

    }

    public virtual void PrepareContainerForSave () {

    }
}
