// The kinds of rooms a hospital can build; the shop lists rooms of the same unlock level in this order.
public enum RoomType
{
    None,
    Reception,
    GP,
    ORL,
    Pharmacy,
    Pulmo,
    Lab,
    XRay,
    Cardiologist,
    HandymanCloset,
    StaffRoom,
    Toilet,
    Cafe,
    Psychologist,
    Gastro,
    Ultrasound
}
