// Where an equipment slot sits.
public enum EquipmentSlotType
{
    Doctor,
    Nurse,
    Handyman,
    Room,
    RoomPermanent,
    Patient,
    GlobalBooster,
    StaffBooster,
    PatientBooster
}
