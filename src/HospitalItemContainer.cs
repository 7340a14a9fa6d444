/*
 * Base for JSON data containers whose items carry a serialized "id". Its static helper wraps a
 * person in the container that matches the person's runtime type.
 */
using Newtonsoft.Json;

public abstract class HospitalItemContainer : DataContainer {
    [JsonProperty("id")]
    public long ItemId;

    public HospitalItemContainer() {
    }

    public static PersonContainer PersonToContainer(Person person) {
        if (person == null)
            return null;
        else if (person is Patient)
            return new PatientContainer(person as Patient);
        else if (person is Doctor)
            return new DoctorContainer(person as Doctor);
        else
            return new HandymanContainer(person as Handyman);
    }
}
