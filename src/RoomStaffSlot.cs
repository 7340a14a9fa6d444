/// <summary>
/// The place of one staff member in a room: a doctor or a nurse as the room asks, or the handyman
/// of a handyman closet.
/// </summary>
public class RoomStaffSlot
{
    public Room Room;
    public Staff Staff;

    public RoomStaffSlot(Room room)
    {
        Room = room;
    }

    public PersonType GetStaffMemberType()
    {
        if (Room.RoomType == RoomType.HandymanCloset)
        {
            return PersonType.Handyman;
        }
        return Room.DoctorIsNurse ? PersonType.Nurse : PersonType.Doctor;
    }

    public bool CanAssignStaff(Staff staff)
    {
        return staff != null && Staff == null && staff.PersonType == GetStaffMemberType();
    }

    public void AssignStaff(Staff staff)
    {
        Staff = staff;
    }

    public void RemoveStaff(Staff staff)
    {
        if (Staff == staff)
        {
            Staff = null;
        }
    }

    public void DeleteSlot()
    {
        Staff = null;
    }
}
