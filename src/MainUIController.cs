/*
 * Drives the main HUD by keeping its own "shown" counters for money, premium money, experience,
 * reputation and hospital beauty, apart from the player profile, so that gains can be animated
 * step by step. HospitalLoaded seeds those counters from the profile and the aesthetics manager,
 * then redraws every bar, the cure-rate text, the gift bar and the sign name. The Add* methods add
 * a delta to a shown counter and restart that bar's animation. FixedUpdate polls the diamond
 * reward-video button and the gift counter on every step, and refreshes the cure rate and
 * beauty-bar visibility every three seconds. The click handlers open other panels through
 * singletons.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using DoozyUI;
using TMPro;
using UnityEngine.UI;

public class MainUIController : MonoBehaviour
{
    public TextMeshPro HospitalSignNameText;

    public LoaderBarWithIcon PlayerReputationBar;
    public LoaderBarWithIcon PlayerMoneyBar;
    public LoaderBarWithIcon PlayerPremiumMoneyBar;
    public LoaderBarWithIcon HospitalBeautyBar;
    public LoaderBarWithIcon PlayerExpBar;
    public TextMeshProUGUI HospitalRatingText;

    public LoaderBar GiftProgressLoaderBar;
    
    public GameObject MainStoreButton;
    /// <summary>
    /// Cached in Awake. It stays null when MainStoreButton is unassigned or has no
    /// DOTweenAnimation, which ShowMainStoreButtonAnimation checks for.
    /// </summary>
    private DOTweenAnimation mainStoreButtonAnim;

    public GameObject DiamondRVButton;
    
    public GameObject TicketCounterIcon;
    public TMPro.TextMeshProUGUI TicketCounterText;
    public UIElement BottomRightButtonsPanel;

    public List<UIElement> BottomRightButtonsList;
    /// <summary>
    /// Seconds gathered toward the next throttled refresh. It is reset to 0 rather than reduced by
    /// the interval, so any time past 3 seconds is dropped.
    /// </summary>
    private float refreshCounter;
    private const float refreshInterval = 3f;

    /// <summary>
    /// These counters change only by the deltas passed to the Add* methods. They are read back from
    /// the profile only in HospitalLoaded, so between loads they follow the animations and not the
    /// saved totals.
    /// </summary>
    public long CurrentShownMoney;
    public long CurrentShownExp;
    public long CurrentShownRep;
    public long CurrentShownPremiumMoney;
    public long CurrentShownHospitalBeauty;

	void Awake()
	{
        if(MainStoreButton != null)
        {
            mainStoreButtonAnim = MainStoreButton.GetComponent<DOTweenAnimation>();
        }
	}

    /// <summary>
    /// The shown values are seeded first because every Check* and Refresh call after them reads
    /// those fields, not the profile.
    /// </summary>
    public void HospitalLoaded()
    {
        CurrentShownMoney = PlayerProfile.CurrentPlayer.Money;
        CurrentShownPremiumMoney = PlayerProfile.CurrentPlayer.PremiumMoney;
        CurrentShownHospitalBeauty = AestheticsNeedManager.Instance.HospitalBeautyValue;
        CurrentShownExp = PlayerProfile.CurrentPlayer.Experience;
        CurrentShownRep = PlayerProfile.CurrentPlayer.Reputation;
        SetLocalizedButtonsText();
        CheckMoneyAnimation();
        CheckPremiumMoneyAnimation();
        RefreshHospitalBeautyUI();
        CheckExpAnimation();
        CheckRepAnimation();
        RefreshHospitalEfficiencyText();

        UpdateGiftProgressBar();

        RefreshBeautyBarVisibility();
        CheckBeautyIconAnimation();
        RefreshName(PlayerProfile.CurrentPlayer.Name);
    }

    public void SetLocalizedButtonsText()
    {
    }

    public void RefreshName(string text)
    {
        if(HospitalSignNameText != null)
        {
            HospitalSignNameText.text = text;
        }
    }

    public void RefreshHospitalEfficiencyText()
    {
        float CurrentCureRate = PlayerStatsManager.GetOverallCureRate();
        if(HospitalRatingText != null)
        {
            // "P0" is a percentage with no decimals. A cure rate of 0.857 becomes about 86
            // percent, written in the current culture's format.
            HospitalRatingText.text = string.Format(CurrentCureRate.ToString("P0"));
        }
    }

    void FixedUpdate()
    {
        // While the loop is paused or in testing, nothing here runs and refreshCounter does not
        // grow.
        if(!GameLoopController.ShouldRunUpdate() || HossimSettings.IsTesting)
        {
            return;
        }
        // Inside FixedUpdate, Time.deltaTime returns the fixed timestep, so the counter sums fixed
        // steps.
        refreshCounter += Time.deltaTime;
        if(refreshCounter >= refreshInterval)
        {
            refreshCounter = 0;
            RefreshHospitalEfficiencyText();
            RefreshBeautyBarVisibility();
        }

        // These two are not throttled and run on every fixed step.
        UpdateDiamondRvButton();
        UpdateNotificationUI();
    }

    private void UpdateNotificationUI()
    {
        int count = GiftManager.Instance.GetTotalStoredBoxes();

        if(TicketCounterIcon != null)
        {
            // The icon shows only for a positive count. The text is updated only when the icon
            // exists.
            TicketCounterIcon.gameObject.SetActive(count > 0);

            if(TicketCounterText != null)
            {
                TicketCounterText.text = count.ToString();
            }
        }
    }

    private void UpdateDiamondRvButton()
    {
        if(DiamondRVButton != null)
        {
            int rewardAmount = MobusiImplementation.Instance.GetAvailableRv(RewardVideoType.DiamondReward);
            bool shouldShowDiamondRVButton = rewardAmount > 0;

            // SetActive is called only when the state changes, so a steady state costs no
            // activation calls.
            if(DiamondRVButton.activeSelf != shouldShowDiamondRVButton)
            {
                DiamondRVButton.SetActive(shouldShowDiamondRVButton);
            }
        }
    }

    public void OpenGiftBoxWindow()
    {
        UISingleton<GiftBoxUIController>.Instance.ToggleVisibility(true);
    }

    public void SettingsButtonClicked()
    {
        UISingleton<SettingsUIController>.Instance.ToggleVisibility(true);
    }

    public void StaffPanelButtonClicked()
    {
        UISingleton<StaffPanelController>.Instance.ToggleVisibility(true);
    }
    
    public void ReputationLevelDialogClicked()
    {
        UISingleton<ReputationLevelDialog>.Instance.ToggleVisibility(true);
    }

    public void PlayerLevelDialogClicked()
    {
        UISingleton<PlayerLevelDialog>.Instance.ToggleVisibility(true);
    }

    public void MedicalStoreButtonClicked()
    {
        UIController.Instance.WarehouseShopController.ToggleVisibility(true);
        // The panel is made visible before it is switched to its production view.
        UIController.Instance.WarehouseShopController.ShowProduction();
    }
    
    public void WarehouseButtonClicked()
    {
        UISingleton<WarehouseUIController>.Instance.ToggleVisibility(true);
    }

    public void LeaguesButtonClicked()
    {
        UIController.Instance.CityUIController.ToggleVisibility(true);
        UIController.Instance.CityUIController.ShowLeaguesButtonClicked();
    }
    
    public void CityButtonClicked()
    {
        // Unlike LeaguesButtonClicked, this does not call ToggleVisibility first.
        UIController.Instance.CityUIController.ShowCityButtonClicked();
    }

    public void ReturnToOwnHospitalClicked()
    {
        // It does nothing while the player is in their own hospital.
        if (GameStateManager.IsVisitingHospital)
        {
            NeighbourRequestManager.Instance.RequestReturnToHospital();
        }
    }


    public void BottomRightListClicked()
    {
        if(BottomRightButtonsPanel == null)
        {
            return;
        }

        // The panel's own active state decides the direction, and every listed button follows the
        // panel.
        bool wasActive = BottomRightButtonsPanel.gameObject.activeSelf;
        ToggleBottomRightButtonList(!wasActive);

        // The alert flag is cleared on every click, whether the list opens or closes.
        HospitalAlertManager.Instance.ShouldShowMainUIAlert = false;
    }

    public void ToggleBottomRightButtonList(bool show)
    {
        UIUtil.ShowHideUiElement(BottomRightButtonsPanel, show);
        // BottomRightButtonsList must be assigned, because only the panel is checked for null.
        for (int i = 0; i < BottomRightButtonsList.Count; i++)
        {
            UIUtil.ShowHideUiElement(BottomRightButtonsList[i], show);
        }
    }

    private void CheckMoneyAnimation()
    {
        // Money and experience skip animation during testing. The reputation and premium-money
        // checks have no such guard.
        if(HossimSettings.IsTesting)
        {
            return;
        }

        if (PlayerMoneyBar != null)
        {
            // The bar animates toward the shown value, not the profile's money.
            PlayerMoneyBar.RestartTextAnimation(CurrentShownMoney);
        }
    }

    public void AddShownMoney(long amount)
    {
        CurrentShownMoney += amount;
        CheckMoneyAnimation();
    }

    public void ShowMoneyGainIconAnim()
    {
        if(PlayerMoneyBar != null)
        {
            PlayerMoneyBar.StartIconAnimation();
        }
    }

	private void CheckExpAnimation()
    {
        if(HossimSettings.IsTesting)
        {
            return;
        }
        
        if (PlayerExpBar != null)
        {
            long currentExp = CurrentShownExp;
            // The fill is worked out from the shown experience between the current level's and the
            // next level's thresholds, both taken from the profile.
            long currentLevelMaxExp = PlayerProfile.CurrentPlayer.ExpRequiredForCurrentLevel();
            long nextLevelMaxExp = PlayerProfile.CurrentPlayer.ExpRequiredForNextLevel();
            PlayerExpBar.RestartBarFillAnimation(currentExp, currentLevelMaxExp, nextLevelMaxExp);
            
            // The label comes from the profile's Level through GetUserDisplayLevel, not from
            // CurrentShownExp.
            string text = PlayerProfile.GetUserDisplayLevel( PlayerProfile.CurrentPlayer.Level ).ToString();
            PlayerExpBar.ChangeText(text);
        }
    }
    
    public void AddShownExp(long amount)
    {
        CurrentShownExp += amount;
        CheckExpAnimation();
    }
    public void ShowExpGainIconAnim()
    {
        if(PlayerExpBar != null)
        {
            PlayerExpBar.StartIconAnimation();
        }
    }

 private void CheckRepAnimation()
    {
        if (PlayerReputationBar != null)
        {
            long rep = CurrentShownRep;
            // Both level thresholds are looked up from the shown reputation, so the bounds move as
            // soon as a gain crosses a level.
            long currentLevelReq = PlayerReputationManager.GetPlayerReputationLevel(rep).RequiredReputation;
            long nextLevelReq = PlayerReputationManager.GetPlayerNextReputationLevel(rep).RequiredReputation;
            PlayerReputationBar.RestartBarFillAnimation(rep, currentLevelReq, nextLevelReq);
            PlayerReputationBar.RestartTextAnimation(CurrentShownRep);
        }
    }

    public void UpdateGiftProgressBar()
    {
        if(GiftProgressLoaderBar != null)
        {
            int currentHappyPatients = GiftManager.Instance.HappilyCuredPatients;
            int requiredHappyPatients = GiftManager.GetRequiredHappyPatientsForGift(PlayerProfile.CurrentPlayer.Level);
            // Both operands are cast to float to avoid integer division: 3 happy patients out of 4
            // gives 0.75 and not 0.
            float fillAmount = (float) currentHappyPatients / (float) requiredHappyPatients;
            GiftProgressLoaderBar.ChangeBarFill(fillAmount);
        }

    }
    
    public void AddShownRep(long amount)
    {
        // When the gain is refused, the shown reputation, its bar and the gift bar all stay as
        // they were.
        if(!PlayerReputationManager.CanGainReputation(CurrentShownRep, amount))
        {
            return;
        }

        CurrentShownRep += amount;
        CheckRepAnimation();
        // The gift bar is refreshed after each accepted reputation gain.
        UpdateGiftProgressBar();
    }

    public void ShowRepGainIconAnim()
    {
        if(PlayerReputationBar != null)
        {
            PlayerReputationBar.StartIconAnimation();
        }
    }


    private void CheckPremiumMoneyAnimation()
    {

        if(PlayerPremiumMoneyBar != null)
        {
            PlayerPremiumMoneyBar.RestartTextAnimation(CurrentShownPremiumMoney);
        }
    }

    public void AddShownPremiumMoney(long amount)
    {
        CurrentShownPremiumMoney += amount;
        CheckPremiumMoneyAnimation();
    }

    public void ShowPremiumMoneyGainIconAnim()
    {
        if(PlayerPremiumMoneyBar != null)
        {
            PlayerPremiumMoneyBar.StartIconAnimation();
        }
    }

    private void RefreshBeautyBarVisibility()
    {
        bool showBeautyBar = AestheticsNeedManager.Instance.IsNeedExpected(AestheticsNeedManager.Instance.GetExpectedBaselineBeautyValue());

        // The value computed above is overwritten with false. As a result, an active bar is
        // deactivated, and CheckBeautyIconAnimation then returns early because the bar is no
        // longer active in the hierarchy.
        showBeautyBar = false;
        if(HospitalBeautyBar != null && HospitalBeautyBar.gameObject.activeInHierarchy != showBeautyBar)
        {
            HospitalBeautyBar.gameObject.SetActive(showBeautyBar);
            CheckBeautyIconAnimation();
        }
    }

    public void CheckBeautyIconAnimation()
    {
        // It returns when the bar is missing or hidden. Otherwise the icon animates until the
        // beauty tutorial is completed and is stopped after that.
        if (HospitalBeautyBar == null || !HospitalBeautyBar.gameObject.activeInHierarchy)
        {
            return;
        }

        bool isBeautyTutorialCompleted = TutorialManager.Instance.IsBeautyTutorialCompleted();

        if(!isBeautyTutorialCompleted)
        {
            HospitalBeautyBar.StartIconAnimation();
        }
        else
        {
            HospitalBeautyBar.StopIconAnimation();
        }
    }

    private void AnimateHospitalBeautyValue()
    {
        if (HospitalBeautyBar != null && HospitalBeautyBar.gameObject.activeInHierarchy)
        {
            // The colour tier follows the hospital's current aesthetics quality, while the number
            // is the shown beauty value.
            string colorTier = UIUtil.GetColorTier(AestheticsNeedManager.Instance.GetCurrentHospitalAestheticsQuality());
            HospitalBeautyBar.RestartTextAnimation(CurrentShownHospitalBeauty,-1, colorTier);
        }
    }
    
    public void AddShownHospitalBeauty(long amount)
    {
        CurrentShownHospitalBeauty += amount;
        AnimateHospitalBeautyValue();
    }

    public void RefreshHospitalBeautyUI()
    {
        if (HospitalBeautyBar != null)
        {
            string colorTier = UIUtil.GetColorTier(AestheticsNeedManager.Instance.GetCurrentHospitalAestheticsQuality());
            // The text is set at once with no animation, coloured by the current quality tier, and
            // then visibility is rechecked.
            string finalText = UIUtil.GetColoredText(colorTier, CurrentShownHospitalBeauty.ToString());
            HospitalBeautyBar.ChangeText(finalText);   
        }
            
        RefreshBeautyBarVisibility();
    }

    public void ShowMainStoreButtonAnimation()
    {
        if(mainStoreButtonAnim != null)
        {
            // The tween is started only when the button carried a DOTweenAnimation at Awake.
            UIUtil.StartStopDoTweenAnim(mainStoreButtonAnim, true);
        }
    }
}
