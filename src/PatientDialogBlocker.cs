using System.Collections.Generic;

/*
 * A blocker the player lifts by answering the patient's request in the patient dialog: a reason
 * text, the rewards the request pays and the dialog options each kind of dialog adds. It never
 * lifts itself; a successful option pays the rewards and takes it off the patient.
 */
public class PatientDialogBlocker : PatientBlocker
{
    public RewardItem Rewards;

    private string reasonKey;

    private BlockerType blockerType = BlockerType.SpecialIllness;

    private List<DialogOption> dialogOptions;

    private const string ManualCureReasonKey = "UI_SPECREQUEST_REASON_TEXT";

    // The dialogs that stand for a blocker type of their own.
    private static Dictionary<BlockerType, PatientDialogBlocker> definedDialogs = null;

    public PatientDialogBlocker(string reason, RewardItem rewards)
    {
        reasonKey = reason;
        Rewards = rewards;
    }

    /// <summary>
    /// The base dialog has no options of its own; each kind of dialog adds its choices.
    /// </summary>
    protected virtual void InitDialogOptions()
    {
    }

    protected void AddDialogOption(DialogOption option)
    {
        dialogOptions.Add(option);
    }

    public List<DialogOption> GetDialogOptions()
    {
        if (dialogOptions == null)
        {
            dialogOptions = new List<DialogOption>();
            InitDialogOptions();
        }
        return dialogOptions;
    }

    /// <summary>
    /// Pays the rewards (a VIP's by his score), takes the dialog off the patient, and sends a
    /// special or VIP patient, whose request this was, on to his illness's treatment room.
    /// </summary>
    protected void SuccessfulOptionSelected(Patient patient)
    {
        RewardItem rewards = patient.VipData != null ? patient.VipData.GetReceivedRewards() : Rewards;
        if (rewards != null)
        {
            rewards.GrantRewards();
        }
        PatientBlockerManager.Instance.TryToUnblockPatient(patient);
        if (patient.IsIllnessSpecial || patient.PatientClass == PatientClass.Vip)
        {
            patient.SpecialPatientFinished = true;
            PatientBlockerManager.Instance.BlockPatientSpecificRoom(patient, patient.Illness.TreatmentRoomType);
        }
    }

    public override bool CanUnblock(Patient patient)
    {
        return false;
    }

    public override bool Unblock(Patient patient)
    {
        return true;
    }

    public override string GetReason(Patient patient)
    {
        return LocalizationManager.GetText(reasonKey);
    }

    public override BlockerType GetBlockerType()
    {
        return blockerType;
    }

    /// <summary>
    /// The cures request of a special or VIP patient; the same patient always gets the same one.
    /// </summary>
    public static PatientDialogBlocker GetRandomDialog(Patient patient)
    {
        return new PatientItemsDialogBlocker(ManualCureReasonKey, GetRandomRewards(patient.Name), TreatmentManager.GetSpecialTreatmentRandomItems(patient));
    }

    /// <summary>
    /// The request of a patient still waiting in the city; it tells the rewards he will pay.
    /// </summary>
    public static PatientDialogBlocker GetRandomDialog(PatientContainer container)
    {
        return new PatientItemsDialogBlocker(ManualCureReasonKey, GetRandomRewards(container.Name), new Dictionary<WarehouseItemType, int>());
    }

    public static PatientDialogBlocker GetDialogForType(BlockerType type)
    {
        if (definedDialogs == null)
        {
            definedDialogs = new Dictionary<BlockerType, PatientDialogBlocker>();
            PatientDialogBlocker tutorialDialog = new PatientItemsDialogBlocker("UI_SPECREQUEST_TUTORIAL_REASON_TEXT",
                new RewardItem(50, 300, 0, 5, GiftBoxType.Basic, 1),
                new Dictionary<WarehouseItemType, int> { { WarehouseItemType.Booster_HerbalTea, 2 } });
            tutorialDialog.blockerType = BlockerType.TutorialDialog;
            definedDialogs[BlockerType.TutorialDialog] = tutorialDialog;
        }
        PatientDialogBlocker dialog;
        definedDialogs.TryGetValue(type, out dialog);
        return dialog;
    }

    // Seeded by the patient's name, so the rewards shown on the city map are the ones paid.
    private static RewardItem GetRandomRewards(string patientName)
    {
        System.Random random = new System.Random(PatientManager.GetDialogSeedFromPatient(patientName));
        int level = PlayerProfile.CurrentPlayer.Level;
        int exp = (30 + 10 * level) * random.Next(8, 13) / 10;
        int money = (200 + 50 * level) * random.Next(8, 13) / 10;
        int reputation = random.Next(3, 7);
        return new RewardItem(exp, money, 0, reputation, GiftBoxType.Basic, 1);
    }
}
