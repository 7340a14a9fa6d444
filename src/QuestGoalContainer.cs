/*
 * Base class for the per-type containers that save a quest goal to JSON and rebuild it. It holds
 * the values every goal shares, filled in by the goal constructor. GoalToContainer picks the
 * subclass that matches a live goal's GoalType, and GetContainerFromData picks the subclass to
 * deserialize saved JSON into from a given type. Each subclass's CreateGoal makes its own goal
 * type and calls InitGoal; overrides call this base version first and then set their own fields.
 */
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// This class contains the data for a goal.
/// </summary>
public abstract class QuestGoalContainer
{
    /// <summary>
    /// The type of goal.
    /// </summary>
    public QuestGoalType GoalType;

    /// <summary>
    /// The target value for this goal.
    /// </summary>
    public int TargetGoal;

    /// <summary>
    /// The current value towards the goal.
    /// </summary>
    public int CurrentValue;

    /// <summary>
    /// What we consider to be the starting point of the goal.
    /// </summary>
    public int Start;

    /// <summary>
    /// Each subclass returns a new goal of its own type, filled from this container through
    /// InitGoal.
    /// </summary>
    public abstract QuestGoal CreateGoal();

    #region Constructors
    /// <summary>
    /// Used by Json.NET when reading saved data. The shared fields have no JsonProperty, so they
    /// are written and matched under their own field names.
    /// </summary>
    [JsonConstructor]
    public QuestGoalContainer()
    { }

    /// <summary>
    /// Reads the goal's members directly, so it needs a non-null goal.
    /// </summary>
    public QuestGoalContainer(QuestGoal goal)
    {
        GoalType = goal.GoalType;
        TargetGoal = goal.TargetGoal;
        Start = goal.Start;
        CurrentValue = goal.CurrentValue;
    }

    /// <summary>
    /// Each case casts with as, so a goal whose class does not match its GoalType reaches the
    /// subclass constructor as null. DiagnosePatient returns null without logging, while an
    /// unlisted type logs an error and also returns null.
    /// </summary>
    public static QuestGoalContainer GoalToContainer(QuestGoal goal)
    {
        if (goal == null)
            return null;
        switch (goal.GoalType)
        {
            case QuestGoalType.PlaceRoom:
                return new PlaceRoomGoalContainer(goal as PlaceRoomQuestGoal);
            case QuestGoalType.PlaceProp:
                return new PlacePropGoalContainer(goal as PlacePropQuestGoal);
            case QuestGoalType.CurePatient:
                return new CurePatientGoalContainer(goal as CurePatientQuestGoal);
            case QuestGoalType.Reputation:
                return new ReputationGoalContainer(goal as ReputationQuestGoal);
            case QuestGoalType.ReplaceDoctor:
                return new ReplaceDoctorGoalContainer(goal as ReplaceDoctorQuestGoal);
            case QuestGoalType.UpgradeRoom:
                return new UpgradeRoomGoalContainer(goal as UpgradeRoomQuestGoal);
            case QuestGoalType.PurchaseBlock:
                return new PurchaseBlockGoalContainer(goal as PurchaseBlockQuestGoal);
            case QuestGoalType.EquipItem:
                return new EquipItemGoalContainer(goal as EquipItemQuestGoal);
            case QuestGoalType.IncreaseCureRate:
                return new IncreaseCureRateGoalContainer(goal as IncreaseCureRateQuestGoal);
            case QuestGoalType.SendItemPackage:
                return new SendItemPackageGoalContainer(goal as SendItemPackageQuestGoal);
            case QuestGoalType.ResearchItem:
                return new ResearchItemGoalContainer(goal as ResearchItemQuestGoal);
            case QuestGoalType.DiagnosePatient:
                return null;
            default:
                Debug.LogError("No quest container defined for goal " + goal.GoalType);
                return null;
        }
    }

    /// <summary>
    /// Null or empty text returns null before any parsing. Otherwise the goalType argument, not
    /// anything in the JSON, decides the class, and malformed JSON is not caught here.
    /// DiagnosePatient has no case in this switch, so it falls to the default branch and logs an
    /// error.
    /// </summary>
    public static QuestGoalContainer GetContainerFromData(QuestGoalType goalType, string savedData)
    {
        if (savedData == null || savedData.Length == 0)
            return null;

        QuestGoalContainer container = null;

        switch (goalType)
        {
            case QuestGoalType.PlaceRoom:
                container = JsonConvert.DeserializeObject<PlaceRoomGoalContainer>(savedData);
                break;
            case QuestGoalType.PlaceProp:
                container = JsonConvert.DeserializeObject<PlacePropGoalContainer>(savedData);
                break;
            case QuestGoalType.CurePatient:
                container = JsonConvert.DeserializeObject<CurePatientGoalContainer>(savedData);
                break;
            case QuestGoalType.Reputation:
                container = JsonConvert.DeserializeObject<ReputationGoalContainer>(savedData);
                break;
            case QuestGoalType.ReplaceDoctor:
                container = JsonConvert.DeserializeObject<ReplaceDoctorGoalContainer>(savedData);
                break;
            case QuestGoalType.UpgradeRoom:
                container = JsonConvert.DeserializeObject<UpgradeRoomGoalContainer>(savedData);
                break;
            case QuestGoalType.PurchaseBlock:
                container = JsonConvert.DeserializeObject<PurchaseBlockGoalContainer>(savedData);
                break;
            case QuestGoalType.EquipItem:
                container = JsonConvert.DeserializeObject<EquipItemGoalContainer>(savedData);
                break;
            case QuestGoalType.IncreaseCureRate:
                container = JsonConvert.DeserializeObject<IncreaseCureRateGoalContainer>(savedData);
                break;
            case QuestGoalType.SendItemPackage:
                container = JsonConvert.DeserializeObject<SendItemPackageGoalContainer>(savedData);
                break;
            case QuestGoalType.ResearchItem:
                container = JsonConvert.DeserializeObject<ResearchItemGoalContainer>(savedData);
                break;
            default:
                Debug.LogError("No container defined for container goal type " + goalType);
                break;
        }

        return container;
    }
    #endregion //Constructors

    /// <summary>
    /// Null goals are ignored. Only TargetGoal and Start are copied, so CurrentValue stays whatever
    /// the new goal already has.
    /// </summary>
    protected virtual void InitGoal(QuestGoal goal)
    {
        if (goal == null)
            return;

        goal.TargetGoal = TargetGoal;
        goal.Start = Start;
    }
}
