using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the hospital's staff members by type and the work rules of the handymen
/// (cleaning, fixing and resupplying times, supplies).
/// </summary>
public class StaffManager
{
    // seconds to clean a cell at the highest filth, before the skill reduction
    private const float CleaningTimeAtMaxFilth = 4f;
    private const float BaseFixingTime = 30f;
    private const float ResupplyTime = 10f;
    // each point of skill shortens the work by this part, down to MinSkillTimeFactor of the time
    private const float TimeReductionPerSkillPoint = 0.02f;
    private const float MinSkillTimeFactor = 0.3f;

    private static StaffManager instance;

    public static StaffManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new StaffManager();
            }
            return instance;
        }
    }

    public Dictionary<PersonType, List<Staff>> StaffMembers;

    private StaffManager()
    {
        Init();
    }

    public void Init()
    {
        StaffMembers = new Dictionary<PersonType, List<Staff>>();
        StaffMembers.Add(PersonType.Doctor, new List<Staff>());
        StaffMembers.Add(PersonType.Nurse, new List<Staff>());
        StaffMembers.Add(PersonType.Handyman, new List<Staff>());
    }

    public void ClearStaff()
    {
        foreach (List<Staff> staffList in StaffMembers.Values)
        {
            List<Staff> staffToDelete = new List<Staff>(staffList);
            for (int i = 0; i < staffToDelete.Count; i++)
            {
                if (staffToDelete[i] != null)
                {
                    staffToDelete[i].DeletePerson();
                }
            }
            staffList.Clear();
        }
    }

    #region staff lists

    public void AddStaffMember(Staff staff)
    {
        if (staff == null)
        {
            return;
        }

        List<Staff> staffList = GetStaffMembersOfType(staff.PersonType);
        if (staffList != null && !staffList.Contains(staff))
        {
            staffList.Add(staff);
        }
    }

    public void RemoveStaffMember(Staff staff)
    {
        if (staff == null)
        {
            return;
        }

        List<Staff> staffList = GetStaffMembersOfType(staff.PersonType);
        if (staffList != null)
        {
            staffList.Remove(staff);
        }
    }

    public List<Staff> GetStaffMembersOfType(PersonType personType)
    {
        List<Staff> staffList;
        StaffMembers.TryGetValue(personType, out staffList);
        return staffList;
    }

    /// <summary>
    /// Staff members of the type that are assigned to a room.
    /// </summary>
    public List<Staff> GetActiveStaffMembersOfType(PersonType personType)
    {
        List<Staff> result = new List<Staff>();
        List<Staff> staffList = GetStaffMembersOfType(personType);
        if (staffList != null)
        {
            for (int i = 0; i < staffList.Count; i++)
            {
                if (staffList[i] != null && staffList[i].AssignedRoom != null)
                {
                    result.Add(staffList[i]);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Staff members of the type that are not assigned to a room (and not leaving the hospital).
    /// </summary>
    public List<Staff> GetInactiveStaffMembersOfType(PersonType personType)
    {
        List<Staff> result = new List<Staff>();
        List<Staff> staffList = GetStaffMembersOfType(personType);
        if (staffList != null)
        {
            for (int i = 0; i < staffList.Count; i++)
            {
                if (staffList[i] != null && staffList[i].AssignedRoom == null && !staffList[i].IsFired())
                {
                    result.Add(staffList[i]);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Moves the staff members standing on a grid item that was just placed out of its way.
    /// </summary>
    public void ScatterPatientsAroundGridItem(GridItem item)
    {
        if (item == null)
        {
            return;
        }

        foreach (List<Staff> staffList in StaffMembers.Values)
        {
            for (int i = 0; i < staffList.Count; i++)
            {
                if (staffList[i] != null)
                {
                    staffList[i].ScatterFromItem(item);
                }
            }
        }
    }

    #endregion

    #region handymen

    /// <summary>
    /// Sends a free handyman to fix a broken room: one whose closet is in the room's region if there
    /// is one, otherwise the nearest.
    /// </summary>
    public void SummonHandymanToFixRoom(Room room)
    {
        if (room == null || room.HandymanSummoned || room.CenterCell == null)
        {
            return;
        }

        Handyman chosen = null;
        bool chosenInRegion = false;
        int chosenDistance = int.MaxValue;

        List<Staff> handymen = GetActiveStaffMembersOfType(PersonType.Handyman);
        for (int i = 0; i < handymen.Count; i++)
        {
            Handyman handy = handymen[i] as Handyman;
            if (!CanHandymanFix(handy))
            {
                continue;
            }

            bool inRegion = handy.AssignedRoom.CenterCell != null &&
                            handy.AssignedRoom.CenterCell.BlockRegion == room.CenterCell.BlockRegion;
            int distance = handy.CurrentCell != null ? room.CenterCell.GridDistance(handy.CurrentCell) : int.MaxValue;

            if (chosen == null || (inRegion && !chosenInRegion) || (inRegion == chosenInRegion && distance < chosenDistance))
            {
                chosen = handy;
                chosenInRegion = inRegion;
                chosenDistance = distance;
            }
        }

        if (chosen != null)
        {
            room.FixingHandyman = chosen;
            chosen.GoToFixRoom(room);
        }
    }

    private bool CanHandymanFix(Handyman handy)
    {
        if (handy == null || handy.IsResting || handy.CurrentTargetProp != null)
        {
            return false;
        }

        return handy.CurrentHandymanState == Handyman.HandymanState.Wandering ||
               handy.CurrentHandymanState == Handyman.HandymanState.CleaningCell;
    }

    public int GetMaxSupplies(int totalStamina)
    {
        return HossimSettings.BaseHandymanSupplies + totalStamina;
    }

    public float GetResupplyTime()
    {
        return ResupplyTime;
    }

    public float GetFixingTime(int skill, float distancePenalty)
    {
        return BaseFixingTime * GetSkillTimeFactor(skill) + distancePenalty;
    }

    public float GetCleaningTime(int skill, float filth)
    {
        float filthPart = Mathf.Clamp01(filth / HossimSettings.MaxCellFilth);
        return CleaningTimeAtMaxFilth * filthPart * GetSkillTimeFactor(skill);
    }

    private float GetSkillTimeFactor(int skill)
    {
        return Mathf.Max(MinSkillTimeFactor, 1f - skill * TimeReductionPerSkillPoint);
    }

    #endregion
}
