using System.Collections.Generic;
using UnityEngine;

/*
 * The thoughts patients can have (whether good or bad, what they do to the patient's happiness,
 * their texts and icon) and the complaints patients left around the hospital: one PatientThought
 * per place (cell and item) and type, counting how often it was thought. The advisor shows them
 * as alerts until the player clears them.
 */
public class PatientThoughtManager
{
    public class PatientThoughtDefinition
    {
        public ThoughtType ThoughtType;
        public bool IsPositive;
        public float HappinessModifier;

        // The need the thought is about; its icon is the thought's icon.
        public PatientNeedType NeedType;

        public PatientThoughtDefinition(ThoughtType thoughtType, bool isPositive, float happinessModifier, PatientNeedType needType)
        {
            ThoughtType = thoughtType;
            IsPositive = isPositive;
            HappinessModifier = happinessModifier;
            NeedType = needType;
        }

        /// <summary>
        /// What the patient says.
        /// </summary>
        public string PatientString
        {
            get { return LocalizationManager.GetText("THOUGHT_DEF_" + ThoughtType.ToString().ToUpper() + "_PATIENT_TEXT"); }
        }

        /// <summary>
        /// What the advisor tells the player about it.
        /// </summary>
        public string AdvisorString
        {
            get { return LocalizationManager.GetText("THOUGHT_DEF_" + ThoughtType.ToString().ToUpper() + "_ADVISOR_TEXT"); }
        }

        public Sprite GetThoughtSprite()
        {
            return PatientNeedManager.GetNeedIcon(NeedType);
        }
    }

    private static PatientThoughtManager instance = null;

    public static PatientThoughtManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new PatientThoughtManager();
            }
            return instance;
        }
    }

    // Going somewhere is neutral, a sated need pleases a little, a long queue upsets; the other
    // complaints come with the need's own penalty (or filth's), so the thought adds nothing more.
    private static readonly Dictionary<ThoughtType, PatientThoughtDefinition> DefinedThoughts = new Dictionary<ThoughtType, PatientThoughtDefinition>(new PatientThoughtComparer())
    {
        { ThoughtType.LongQueueForMedical, new PatientThoughtDefinition(ThoughtType.LongQueueForMedical, false, -10f, PatientNeedType.Queue) },
        { ThoughtType.LongQueueForFood,    new PatientThoughtDefinition(ThoughtType.LongQueueForFood,    false, -5f,  PatientNeedType.Cafe) },
        { ThoughtType.LongQueueForToilet,  new PatientThoughtDefinition(ThoughtType.LongQueueForToilet,  false, -5f,  PatientNeedType.Toilet) },
        { ThoughtType.GoingToToilet,       new PatientThoughtDefinition(ThoughtType.GoingToToilet,       true,  0f,   PatientNeedType.Toilet) },
        { ThoughtType.GoingToDrinks,       new PatientThoughtDefinition(ThoughtType.GoingToDrinks,       true,  0f,   PatientNeedType.Drinks) },
        { ThoughtType.GoingToCoffee,       new PatientThoughtDefinition(ThoughtType.GoingToCoffee,       true,  0f,   PatientNeedType.Drinks) },
        { ThoughtType.GoingToSnacks,       new PatientThoughtDefinition(ThoughtType.GoingToSnacks,       true,  0f,   PatientNeedType.Drinks) },
        { ThoughtType.GoingToCafe,         new PatientThoughtDefinition(ThoughtType.GoingToCafe,         true,  0f,   PatientNeedType.Cafe) },
        { ThoughtType.NoBench,             new PatientThoughtDefinition(ThoughtType.NoBench,             false, 0f,   PatientNeedType.Queue) },
        { ThoughtType.BadSeating,          new PatientThoughtDefinition(ThoughtType.BadSeating,          false, 0f,   PatientNeedType.Queue) },
        { ThoughtType.Drink,               new PatientThoughtDefinition(ThoughtType.Drink,               true,  2f,   PatientNeedType.Drinks) },
        { ThoughtType.NoDrink,             new PatientThoughtDefinition(ThoughtType.NoDrink,             false, 0f,   PatientNeedType.Drinks) },
        { ThoughtType.Toilet,              new PatientThoughtDefinition(ThoughtType.Toilet,              true,  2f,   PatientNeedType.Toilet) },
        { ThoughtType.NoToilet,            new PatientThoughtDefinition(ThoughtType.NoToilet,            false, 0f,   PatientNeedType.Toilet) },
        { ThoughtType.Cafe,                new PatientThoughtDefinition(ThoughtType.Cafe,                true,  2f,   PatientNeedType.Cafe) },
        { ThoughtType.NoCafe,              new PatientThoughtDefinition(ThoughtType.NoCafe,              false, 0f,   PatientNeedType.Cafe) },
        { ThoughtType.FilthyFloor,         new PatientThoughtDefinition(ThoughtType.FilthyFloor,         false, 0f,   PatientNeedType.Aesthetics) },
        { ThoughtType.BinUnreachable,      new PatientThoughtDefinition(ThoughtType.BinUnreachable,      false, 0f,   PatientNeedType.Aesthetics) }
    };

    /// <summary>
    /// The complaints left in the hospital, by type.
    /// </summary>
    public Dictionary<ThoughtType, List<PatientThought>> AllThoughts = new Dictionary<ThoughtType, List<PatientThought>>(new PatientThoughtComparer());

    public static PatientThoughtDefinition GetPatientThought(ThoughtType thoughtType)
    {
        PatientThoughtDefinition definition;
        DefinedThoughts.TryGetValue(thoughtType, out definition);
        return definition;
    }

    public static Sprite GetSpriteForThought(ThoughtType thoughtType)
    {
        PatientThoughtDefinition definition = GetPatientThought(thoughtType);
        return definition != null ? definition.GetThoughtSprite() : null;
    }

    public void Init()
    {
        ClearThoughts();
    }

    public void ClearThoughts()
    {
        AllThoughts.Clear();
    }

    /// <summary>
    /// The same thought at the same place counts up the one already there.
    /// </summary>
    public void AddThought(GridCell cell, ThoughtType thoughtType, GridItem linkedItem = null)
    {
        PatientThought thought = new PatientThought(cell, thoughtType, linkedItem);
        List<PatientThought> thoughts;
        if (!AllThoughts.TryGetValue(thoughtType, out thoughts))
        {
            thoughts = new List<PatientThought>();
            AllThoughts[thoughtType] = thoughts;
        }
        int index = thoughts.IndexOf(thought);
        if (index >= 0)
        {
            thoughts[index].ThoughtCounter++;
        }
        else
        {
            thoughts.Add(thought);
        }
    }

    /// <summary>
    /// Removes the thoughts of the type, only those at the cell and/or of the item when given.
    /// </summary>
    public void RemoveThoughtsOfType(ThoughtType thoughtType, GridCell cell = null, GridItem linkedItem = null)
    {
        List<PatientThought> thoughts;
        if (!AllThoughts.TryGetValue(thoughtType, out thoughts))
        {
            return;
        }
        thoughts.RemoveAll(thought => (cell == null || thought.Cell == cell) && (linkedItem == null || thought.LinkedItem == linkedItem));
    }

    public List<PatientThought> GetPatientThoughtsOfType(ThoughtType thoughtType)
    {
        List<PatientThought> thoughts;
        AllThoughts.TryGetValue(thoughtType, out thoughts);
        return thoughts;
    }

    /// <summary>
    /// How many thoughts of the type the advisor shows.
    /// </summary>
    public int GetPatientAlertThoughtsCount(ThoughtType thoughtType)
    {
        List<PatientThought> thoughts = GetPatientThoughtsOfType(thoughtType);
        if (thoughts == null)
        {
            return 0;
        }
        int count = 0;
        for (int i = 0; i < thoughts.Count; i++)
        {
            if (thoughts[i].ShouldShowAlert())
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// A cleaned cell is no more complained about until it gets filthy again.
    /// </summary>
    public void CellCleaned(GridCell cell)
    {
        List<PatientThought> thoughts = GetPatientThoughtsOfType(ThoughtType.FilthyFloor);
        if (thoughts == null)
        {
            return;
        }
        for (int i = 0; i < thoughts.Count; i++)
        {
            if (thoughts[i].Cell == cell)
            {
                thoughts[i].ThoughtCounter = 0;
            }
        }
    }
}
