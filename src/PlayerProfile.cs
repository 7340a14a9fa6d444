/*
 * Holds the current player's profile: name and ids, regular and premium money, experience with its
 * derived level, and reputation. Money, premium money, experience and reputation are kept in
 * SafeLong or SafeInt wrappers, and every write builds a new wrapper. The level follows
 * experience: writing Experience runs UpdateLevel, and a change there fires PlayerLeveledUp to
 * notify the UI, the blueprint store, analytics, the VIP tutorial and quests. The Receive methods
 * ignore gains while another hospital is being visited. CurrentPlayer is a static slot that
 * InitPlayerFromServer replaces; a placeholder profile is created if it is read first.
 */
using System;
using UnityEngine;

public class PlayerProfile
{
    private static PlayerProfile currentPlayer;

    /// <summary>
    /// Prefix for generated names; IsNameRandom relies on it.
    /// </summary>
    public static string RandomNameBase = "Dream hospital ";
    public string Name;
    public string Id;
    public string HospitalID;
    public string FriendlyId;
    public string DeviceId;

    public bool IsPayer;
    public bool IsCheater;

    /// <summary>
    /// Set on the placeholder profile and by InitPlayerFromServer; InitNewlyRegisteredUser clears
    /// it.
    /// </summary>
    public bool IsNewlyRegistered; 
    /// <summary>
    /// When set, ResetProfile keeps the existing name.
    /// </summary>
    public bool HasResetData;

    private SafeLong money;
    private SafeLong premiumMoney;
    private SafeLong experience;
    private int level;

    private SafeInt reputation;
  
    public PlayerProfile(
        string name, 
        long money,
        long experience,
        long premiumMoney,
        int reputation,
        string id = "-1",
        string hospitalId = "-1",
        string friendlyId = "", 
        string deviceId = "", 
        bool isPayer = false, 
        bool isCheater = false)
    {
        Name = name;
        Money = money;
        PremiumMoney = premiumMoney;
        // The field is set directly and the level is computed from the same value, so the closing
        // UpdateLevel finds no change. Constructing a profile therefore fires no level-up events.
        this.experience = new SafeLong(experience);
        level = GetPlayerLevelForExp(experience);
        // Goes through the setter, so an out-of-range value is clamped.
        Reputation = reputation;
        Id = id;
        HospitalID = hospitalId;
        DeviceId = deviceId;
        FriendlyId = friendlyId;

        // A null or empty id gets a generated one. The int overload of Range excludes its upper
        // bound, giving dh_1000000 to dh_2999999.
        if (FriendlyId == null || FriendlyId.Length == 0)
        {
            FriendlyId = string.Format("dh_{0}", UnityEngine.Random.Range(1000000, 3000000));
        }

        IsPayer = isPayer;
        IsCheater = isCheater;

        UpdateLevel();
    }

    public static PlayerProfile CurrentPlayer
    {
        get
        {
            // With no profile yet, a zeroed placeholder is created with a random name and the id
            // from ServerSettings.GetDeviceId, and it is flagged as newly registered.
            if (currentPlayer == null)
            {
                
                string playerName = GetRandomPlayerName();
                long money = 0;
                long exp = 0;
                long premiumMoney = 0;
                int reputation = 0;
                string playerId = "-1";
                string deviceId = ServerSettings.GetDeviceId();
                
                currentPlayer = new PlayerProfile(
                    playerName, 
                    money,
                    exp,
                    premiumMoney,
                    reputation,
                    id: playerId,                 
                    deviceId: deviceId,
                    friendlyId: string.Empty,
                    isPayer: false,
                    isCheater: false);

                currentPlayer.IsNewlyRegistered = true;
            }
            return currentPlayer;
        }

        set
        {
            currentPlayer = value;
        }
    }


    public long Money
    {
        get
        {
            return money.GetValue();
        }
        set
        {
            money = new SafeLong(value);
        }
    }

    public long PremiumMoney
    {
        get
        {
            return premiumMoney.GetValue();
        }
        set
        {
            premiumMoney = new SafeLong(value);
        }
    }

    public long Experience
    {
        get
        {
            return experience.GetValue();
        }
        set
        {
            // Each write recomputes the level, which can fire the level-up chain.
            experience = new SafeLong(value);
            UpdateLevel();
        }
    }

    public int Level
    {
        get
        {
            return level;
        }
        set
        {
            // Raw assignment: unlike Experience it fires nothing, and it can disagree with the
            // experience until UpdateLevel runs.
            level = value;
        }
    }

    public int Reputation
    {
        get
        {
            return reputation.GetValue();
        }
        set
        {
            // Clamps to the configured range. For example, with a maximum of 100, setting 130
            // stores 100.
            int newValue = Mathf.Clamp(value, HossimSettings.MinReputation, HossimSettings.MaxReputation);

            reputation = new SafeInt(newValue);
        }
    }

    public static int GetUserDisplayLevel(int level)
    {
        // Levels are zero-based internally, so level 0 is shown as 1.
        return level + 1;
    }
 
    public void UpdateLevel()
    {
        bool didLevelUp = false;

        int newLevel = GetPlayerLevelForExp(Experience);
        int oldLevel = Level;
        // Any difference counts, so losing experience also runs PlayerLeveledUp with a lower
        // newLevel.
        if (newLevel != Level)
        {
            Level = newLevel;
            didLevelUp = true;
        }

        if (didLevelUp)
        {
            PlayerLeveledUp(oldLevel, newLevel);
        }
    }

    private void PlayerLeveledUp(int oldLevel, int newLevel)
    {
        if (UIController.Instance != null)
        {
            UIController.Instance.PlayerLeveledUp();
        }

        // Special conditions
        if (BlueprintStore.Instance != null)
        {
            // Tests equality, so only a change that lands exactly on internal level 5 unlocks the
            // store.
            if (Level == 5)
            {
                BlueprintStore.Instance.BlueprintStoreBecameUnlocked();
            }
        }

        // Analytics only hear about increases.
        if (newLevel > oldLevel)
        {
            AnalyticsManager.SendAlleTroPlayerLevelUpEvent(GetUserDisplayLevel(Level));
        }

        // The playing player reaching the helicopter's level unlocks it (and its VIP tutorial)
        if (currentPlayer == this && oldLevel < HossimSettings.HelicopterUnlockLevel && newLevel >= HossimSettings.HelicopterUnlockLevel)
        {
            TutorialActionManager.CheckVIPTutorialStart();
        }

        // Runs on every level change, up or down.
        QuestTrigger.CheckQuestTriggers();
    }
 
    public static int GetPlayerLevelForExp(long exp)
    {
        if (exp <= 0)
        {
            return 0;
        }

        // Counts the thresholds in PlayerLevels that the experience reaches, stopping at the first
        // one it misses. For example, thresholds 100, 300 and 600 with 350 experience give level
        // 2.
        int level = 0;
        for (int i = 0; i < HossimSettings.PlayerLevels.Length; i++)
        {
            long lvlExpRequirement = HossimSettings.PlayerLevels[i];
            if (exp < lvlExpRequirement)
            {
                break;
            }

            level++;
        }

        return level;
    }
    
    public long ExpRequiredForNextLevel()
    {
        return GetExpRequiredForNextLevel(Level);
    }

    public bool IsMaxLevel()
    {
        return IsMaxLevel(Level);
    }

    public static long GetExpRequiredForNextLevel(int playerLevel)
    {
        if (playerLevel < 0)
        {
            return 0;
        }

        // PlayerLevels[n] is the experience needed to leave level n; for example, level 1 with
        // thresholds 100, 300 and 600 needs 300. At max level the last threshold is returned.
        if (IsMaxLevel(playerLevel))
        {
            return HossimSettings.PlayerLevels[HossimSettings.PlayerLevels.Length - 1];
        }

        return HossimSettings.PlayerLevels[playerLevel];
    }

    public static bool IsMaxLevel(int playerLevel)
    {
        // The last index of PlayerLevels is the top level, so with three thresholds level 2 is the
        // maximum.
        return playerLevel >= HossimSettings.PlayerLevels.Length - 1;
    }

    public long ExpRequiredForCurrentLevel()
    {
        // Returns the threshold crossed to reach the current level, for example 100 at level 1.
        // Level 0 and max level return 0.
        if (Level >= HossimSettings.PlayerLevels.Length - 1 ||
            Level <= 0)
        {
            return 0;
        }

        return HossimSettings.PlayerLevels[Level - 1];
    }

    public static void InitPlayerFromServer(PlayerContainer container, bool newlyRegistered = false)
    {
        if (container == null)
        {
            return;
        }

        // Replaces the whole profile object, so code still holding the previous object no longer
        // sees changes. The name goes through StringUtil's decoding first.
        CurrentPlayer = new PlayerProfile(
            StringUtil.DecodeEncodedNonAsciiCharacters(container.PlayerName),
            container.Money,
            container.Exp,
            container.PremiumMoney,
            container.Reputation,
            id: container.PlayerId,
            hospitalId: container.HospitalId,
            friendlyId: container.FriendlyId,
            deviceId: container.DeviceId,
            isPayer: container.IsPayer,
            isCheater: container.IsCheater);

        CurrentPlayer.IsNewlyRegistered = newlyRegistered;

        CrashManager.SetPlayerId(container.FriendlyId);
    }

    public bool CanPay(long amount, Currency currency)
    {
        // Any currency other than Regular is checked against premium money.
        if (currency == Currency.Regular)
        {
            return CanRegularPay(amount);
        }
        else
        {
            return CanPremiumPay(amount);
        }
    }

    public bool Pay(long amount, Currency currency)
    {
        bool paid = false;
        if (currency == Currency.Regular)
        {
            paid = Pay(amount);
        }
        else
        {
            paid = PremiumPay(amount);
        }

        return paid;
    }

    private bool CanRegularPay(long amount)
    {
        return amount <= Money;
    }

    private bool Pay(long amount)
    {
        // A shortfall leaves the balance unchanged and, outside testing, opens the
        // missing-currency dialog.
        if (!CanRegularPay(amount))
        {
            if (!HossimSettings.IsTesting)
            {
                GenericAdvisorDialog.Instance.ShowMissingCurrencyDialog(Currency.Regular);
            }
            return false;
        }

        Money -= amount;
        return true;
    }

    private bool CanPremiumPay(long amount)
    {
        return amount <= PremiumMoney;
    }

    private bool PremiumPay(long amount)
    {
        if (!CanPremiumPay(amount))
        {
            if (!HossimSettings.IsTesting)
            {
                GenericAdvisorDialog.Instance.ShowMissingCurrencyDialog(Currency.Premium);
            }
            return false;
        }

        PremiumMoney -= amount;
        return true;
    }

    public void ReceiveMoney(long amount)
    {
        // Gains are ignored while another hospital is being visited.
        if (GameStateManager.IsVisitingHospital)
        {
            return;
        }

        Money += amount;
    }

    public void ReceivePremiumMoney(long amount)
    {
        if (GameStateManager.IsVisitingHospital)
        {
            return;
        }

        PremiumMoney += amount;
    }

    public void ReceiveExp(long exp)
    {
        if (GameStateManager.IsVisitingHospital)
        {
            return;
        }

        // No experience is added at max level, so experience stops growing once the top level is
        // reached.
        if (!CanReceiveExp())
        {
            return;
        }

        // The setter runs UpdateLevel, so a gain can trigger the level-up chain.
        Experience += exp;
    }

    public bool CanReceiveExp()
    {
        if (IsMaxLevel())
        {
            return false;
        }

        return true;
    }

    public void ReceiveReputation(int amount)
    {
        if (GameStateManager.IsVisitingHospital)
        {
            return;
        }

        if (!PlayerReputationManager.CanGainReputation(Reputation, amount))
        {
            return;
        }

        // Before and after values are read from the property, so the manager sees the clamped
        // result rather than the original value plus amount.
        int originalReputation = Reputation;

        Reputation += amount;

        int newReputation = Reputation;

        PlayerReputationManager.PlayerGainedReputation(originalReputation, newReputation);
    }

    public void ResetProfile()
    {
        if (!HasResetData)
        {
            Name = GetRandomPlayerName();
        }

        PremiumMoney = HossimSettings.StartingPremiumMoney;
        Money = HossimSettings.StartingMoney;
        // Experience goes through its setter, so a reset can change the level, possibly downward,
        // and fire the level-up chain.
        Experience = HossimSettings.StartingExp;
        Reputation = HossimSettings.StartingReputation;
    }

    public void InitNewlyRegisteredUser()
    {
        ResetProfile();
        IsNewlyRegistered = false;

        // Debug builds wipe stored prefs first, so the local play flag written afterwards survives
        // the wipe.
        if (HossimSettings.IsDebug)
        {
            PlayerPrefsManager.ClearPlayerPrefs();
        }

        // Preset local play flags
        PlayerPrefsManager.SetLocalPlayFlag(GameStateManager.LocalPlay);
        
        // Reports the starting level in display form.
        AnalyticsManager.SendAlleTroPlayerLevelUpEvent(
            GetUserDisplayLevel(Level));
    }

    public static string GetRandomPlayerName()
    {
        // The upper bound is exclusive, so suffixes run from 100000 to 999998.
        int randomNum = UnityEngine.Random.Range(100000, 999999);
        string randomName = RandomNameBase + randomNum;
        return randomName;
    }

    public bool IsNameRandom()
    {
        // Any name starting with the prefix counts as random, including one the player typed.
        return Name.StartsWith(RandomNameBase);
    }
}
