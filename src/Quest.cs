/*
 * A quest is built from a QuestDefinition and holds a list of goals. Game events such as a prop
 * placed, a patient cured or diagnosed, or an item equipped are passed only to goals of the
 * matching subclass. CanComplete needs the quest not yet completed and every goal ready.
 * CompleteQuest then marks it done, grants rewards, notifies each goal and finally QuestManager.
 * Rewards come either from the definition or from per-goal amounts summed for a player level and
 * seed.
 */
using System.Collections.Generic;
using JetBrains.Annotations;

public class Quest
{
	public string NameKey;
	public string DescKey;
	[PublicAPI] public string Name { get { return LocalizationManager.GetText(NameKey); } }
	[PublicAPI] public string Description { get { return LocalizationManager.GetText(DescKey); } }
	public int ChainIndex;
	public QuestChainType ChainType;
	public bool IsCompleted;
	public RewardItem Rewards;

	public List<QuestGoal> QuestGoals;

	public Quest() : base()
	{
		QuestGoals = new List<QuestGoal>();
		IsCompleted = false;
	}

	/// <summary>
	/// A null definition returns at once and leaves QuestGoals null. Of the members below, only
	/// IsDeltaQuest and CanComplete check for that.
	/// </summary>
	public Quest(QuestDefinition questDefinition)
	{
		if (questDefinition == null){
			return;
		}
		QuestGoals = new List<QuestGoal>();
		for (int i = 0; i < questDefinition.QuestGoals.Count; i++){
			// Goals are built by the factory from the definition's entries and keep the
			// definition's order.
			QuestGoal newGoal = QuestGoal.CreateNewGoal(questDefinition.QuestGoals[i]);
			this.QuestGoals.Add(newGoal);
		}
		NameKey = questDefinition.NameKey;
		DescKey = questDefinition.DescKey;
		ChainIndex = questDefinition.QuestIndex;
		ChainType = questDefinition.ChainType;
		Rewards = questDefinition.QuestRewards;
		IsCompleted = false;
	}

	/// <summary>
	/// True as soon as any goal is a delta goal; a null or empty goal list gives false.
	/// </summary>
	public bool IsDeltaQuest{
		get{
			if (QuestGoals == null || QuestGoals.IsEmpty()){
				return false;
			}
			for (int i = 0; i < QuestGoals.Count; i++){
				if (QuestGoals[i].IsDeltaGoal){
					return true;
				}
			}
			return false;
		}
	}

	public void Init()
	{
		for (int i = 0; i < this.QuestGoals.Count; i++)
		{
			this.QuestGoals[i].Init();
		}
	}

	public void InitForDaily()
	{
		for (int i = 0; i < QuestGoals.Count; i++)
		{
			QuestGoals[i].InitForDaily();
		}
	}

	public virtual bool CanComplete()
	{
		if (IsCompleted)
		{
			return false;
		}
		// A null goal list counts as completable, and so does an empty list, because the loop
		// below never runs.
		if (this.QuestGoals == null)
		{
			return true;
		}
		for (int i = 0; i < this.QuestGoals.Count; i++)
		{
			if (!this.QuestGoals[i].CanComplete())
			{
				return false;
			}
		}
		return true;
	}

	public virtual void CompleteQuest()
	{
		// The flag is set first, so CanComplete returns false for this quest from here on,
		// including during the reward and goal calls that follow.
		IsCompleted = true;
		GrantRewards();
		for (int i = 0; i < QuestGoals.Count; i++)
		{
			QuestGoals[i].QuestCompleted();
		}
		// QuestManager is told only after rewards have been granted and every goal has been
		// notified.
		QuestManager.QuestCompleted(this);
	}

	public virtual void PropPlaced(Prop prop)
	{
		for (int i = 0; i < QuestGoals.Count; i++)
		{
			// The as-cast skips goals of other types, so each event reaches only the goals that
			// track it.
			PlacePropQuestGoal goal = QuestGoals[i] as PlacePropQuestGoal;
			if (goal != null)
			{
				goal.PropPlaced(prop);
			}
		}
	}

	public virtual void PatientCured(Patient patient)
	{
		for (int i = 0; i < QuestGoals.Count; i++)
		{
			CurePatientQuestGoal goal = QuestGoals[i] as CurePatientQuestGoal;
			if (goal != null)
			{
				goal.PatientCured(patient);
			}
		}
	}

	public virtual void PatientGivenCures()
	{
		for (int i = 0; i < QuestGoals.Count; i++)
		{
			CurePatientQuestGoal goal = QuestGoals[i] as CurePatientQuestGoal;
			if (goal != null)
			{
				goal.PatientGivenCures();
			}
		}
	}

	public virtual void PatientDiagnosed()
	{
		for (int i = 0; i < QuestGoals.Count; i++)
		{
			DiagnosePatientQuestGoal goal = QuestGoals[i] as DiagnosePatientQuestGoal;
			if (goal != null)
			{
				goal.PatientDiagnosed();
			}
		}
	}

	public virtual void ItemEquipped(EquipmentSlotType slotType)
	{
		for (int i = 0; i < QuestGoals.Count; i++)
		{
			EquipItemQuestGoal goal = QuestGoals[i] as EquipItemQuestGoal;
			if (goal != null)
			{
				goal.ItemEquipped(slotType);
			}
		}
	}

	public void GrantRewards()
	{
		if (Rewards != null)
		{
			Rewards.GrantRewards();
			Rewards.CreateRewardParticles(null);
		}
	}

	/// <summary>
	/// The same seed goes to all four sums. With two goals whose GetExpReward returns 10 and 15,
	/// the experience reward is 25.
	/// </summary>
	public void GenerateRandomRewards(int playerLevel, int randSeed)
	{
		int expReward = GetRandomExpReward(playerLevel, randSeed);
		int moneyReward = GetRandomMoneyReward(playerLevel, randSeed);
		int repReward = GetRandomReputationReward(playerLevel, randSeed);
		int premiumReward = GetRandomPremiumMoneyReward(playerLevel, randSeed);

		// This replaces any existing Rewards and leaves out gift boxes and warehouse items.
		Rewards = new RewardItem(expReward, moneyReward, premiumReward, repReward, 
		                         GiftBoxType.NONE, 0, WarehouseItemType.NONE, 0);

	}

	public int GetRandomExpReward(int playerLevel, int randSeed)
	{
		int output = 0;
		for (int i = 0; i < QuestGoals.Count; i++)
		{
			output+=QuestGoals[i].GetExpReward(playerLevel, randSeed);
		}
		return output;
	}
	public int GetRandomMoneyReward(int playerLevel, int randSeed)
	{
		int output = 0;
		for (int i = 0; i < QuestGoals.Count; i++)
		{
			output+=QuestGoals[i].GetMoneyReward(playerLevel, randSeed);
		}
		return output;
	}
	public int GetRandomReputationReward(int playerLevel, int randSeed)
	{
		int output = 0;
		for (int i = 0; i < QuestGoals.Count; i++)
		{
			output+=QuestGoals[i].GetRepReward(playerLevel, randSeed);
		}
		return output;
	}
	public int GetRandomPremiumMoneyReward(int playerLevel, int randSeed)
	{
		int output = 0;
		for (int i = 0; i < QuestGoals.Count; i++)
		{
			output+=QuestGoals[i].GetPremiumMoneyReward(playerLevel, randSeed);
		}
		return output;
	}

	public override string ToString()
	{
		// Gives chain type, " # ", chain index, then the localized name between tildes, e.g. index
		// 3 named Intro gives "<type> # 3~Intro~".
		return string.Format("{0} # {1}~{2}~", ChainType, this.ChainIndex, this.Name);
	}

	public override bool Equals(object obj)
	{
		// Two quests with the same chain type and index are equal whatever their goals or
		// completion state; a non-Quest falls back to reference equality.
		if (obj != null && obj is Quest){
			var other = obj as Quest;
			return (this.ChainType == other.ChainType && this.ChainIndex == other.ChainIndex);
		}
		return base.Equals(obj);
	}
}
