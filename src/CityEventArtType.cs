// The artwork a city event is shown with.
public enum CityEventArtType
{
    None,
    Epidemic,
    Accident
}
