using System.Collections.Generic;

/// <summary>
/// The candidates the player can hire (doctors, nurses, handymen). The lists are drawn anew when
/// the refresh timer runs out, or at once for diamonds.
/// </summary>
public static class StaffHiringManager
{
    // seconds between two new hiring lists
    private const float HiringListRefreshTime = 2 * 3600;

    public static List<StaffContainer> DoctorSelection = new List<StaffContainer>();
    public static List<StaffContainer> NurseSelection = new List<StaffContainer>();
    public static List<StaffContainer> HandymanSelection = new List<StaffContainer>();

    public static TimeObject RefreshTimer = new TimeObject(TimeManager.Now, TimeManager.Now);

    /// <summary>
    /// Empties the lists, with a finished timer: a new hospital gets its lists on the first update,
    /// a loaded one gets its saved lists and timer back.
    /// </summary>
    public static void InitHiringManager()
    {
        DoctorSelection.Clear();
        NurseSelection.Clear();
        HandymanSelection.Clear();
        RefreshTimer = new TimeObject(TimeManager.Now, TimeManager.Now);
    }

    public static void InitRefreshTimer()
    {
        RefreshTimer = new TimeObject(TimeManager.Now, TimeManager.GetFutureDateTime(HiringListRefreshTime));
    }

    public static void UpdateStep(float deltaTime)
    {
        if (RefreshTimer == null || RefreshTimer.HasFinished)
        {
            GenerateNewHiringLists();
        }
    }

    public static void GenerateNewHiringLists()
    {
        DoctorSelection.Clear();
        NurseSelection.Clear();
        HandymanSelection.Clear();

        for (int i = 0; i < HossimSettings.HiringListDoctors; i++)
        {
            DoctorSelection.Add(DoctorContainer.NewRandomDoctor());
            NurseSelection.Add(DoctorContainer.NewRandomNurse());
            HandymanSelection.Add(HandymanContainer.NewRandomHandyman());
        }

        InitRefreshTimer();
    }

    public static void AddStaffToList(StaffContainer container)
    {
        List<StaffContainer> list = GetSelection(container);
        if (list != null && !list.Contains(container))
        {
            list.Add(container);
        }
    }

    /// <summary>
    /// Takes the candidate off its list and brings the new staff member into the hospital, unassigned.
    /// The price is paid by the caller.
    /// </summary>
    public static void HireStaff(StaffContainer container)
    {
        List<StaffContainer> list = GetSelection(container);
        if (list == null)
        {
            return;
        }
        list.Remove(container);

        Staff staff = container.CreateStaffFromContainer();
        if (staff != null)
        {
            staff.EnterHospital();
            AchievementsManager.Instance.AddProgress(AchievementType.HireStaff);
        }
    }

    private static List<StaffContainer> GetSelection(StaffContainer container)
    {
        if (container == null)
        {
            return null;
        }

        switch (container.PersonType)
        {
            case PersonType.Doctor:
                return DoctorSelection;
            case PersonType.Nurse:
                return NurseSelection;
            case PersonType.Handyman:
                return HandymanSelection;
            default:
                return null;
        }
    }
}
