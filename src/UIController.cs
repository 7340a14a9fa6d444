/*
 * Acts as the hub for the hospital scene's UI. It holds inspector references to the panels and
 * switches their visibility to match the game state. UpdateUIState first hides the idle-level
 * panels, then shows the set for GameStateManager's current state. HideAllUIElements reverts the
 * game to idle, reruns that, and closes every panel and every existing singleton dialog. The
 * loading hooks show the loading screen, set the camera, and send play to the tutorial, the
 * welcome dialog or visiting mode. The Player* methods pass earned amounts to MainUIController's
 * shown counters. Level-up popups are held back during loading or time simulation until
 * WelcomeDialogHidden.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DoozyUI;
using TMPro;

public class UIController : MonoBehaviour
{
	public PatientInfoController PatientInfoController;
	public VipPatientInfoController VipPatientInfoController;
	public CanvasUI.RoomUIController RoomUIController;
	public RoomUpgradeUIController RoomUpgradeUIController;
	public PatientMassCureController PatientMassCureController;
	public ShopUIController ShopUIController;
    public StaffSelectionUIController RoomStaffUIController;
    public LoadingScreenUIController LoadingScreenUIController;
    public LevelUpUIController LevelUpUIController;
    public PatientUnlockedPopupUI PatientUnlockedPopup;
    public ReputationLevelUpUIController ReputationLevelUpUIController;
    public QuestUIController QuestUIController;
    public ManualCureUIController ManualCureUIController;
    public WelcomeUIController WelcomeUIController;
    public PatientDialogPanel PatientDialogPanel;
    public VipPatientDialogPanel VipPatientDialogPanel;
    public WarehouseShopUIController WarehouseShopController;
    public ResearchUIController ResearchUIController;
    public GlobalEffectsUIController GlobalEffectsController;
    public StaffHiringUIController StaffHiringUIController;
    public PlayerNameDialog PlayerNameDialog;
    public FeedbackDialog FeedbackDialog;
    public TutorialUIController TutorialUIController;
    public GameObject MainResourceBars;
    public GameObject ReturnToHospitalButton;
    public TextMeshProUGUI ReturnToHospitalButtonText;
    public CityUIController CityUIController;
    public MultiplayerRankingsUIPanel LeaguePanel;
    public CityEventPanel CityEventsPanel;
    public DailyStreakRewardsUIPanel DailyStreakUIPanel;
    public PaintShopUIPanel PaintShopUIPanel;
    public GeneralTipManager TipManager;
    public AmbulancePanelController AmbulanceUIController;
    public AmbulancePanelController HelicopterUIController;
    public GlobalBoostersPopupUIController GlobalBoostersPopupController;

    /// <summary>
    /// Cached by the Instance property below.
    /// </summary>
    private static UIController instance;

    /// <summary>
    /// Looks the controller up with FindObjectOfType on first use, and again if the cached object
    /// has been destroyed, because a destroyed Unity object compares equal to null.
    /// </summary>
    public static UIController Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<UIController>();
			}
			return instance;
		}
	}

    /// <summary>
    /// Forwards to the crafting controller owned by WarehouseShopController.
    /// </summary>
    public CraftingUIController CraftingUIController
    {
        get { return WarehouseShopController.CraftingUIController; }
    }

    private ItemMovementBar movementBar;
	/// <summary>
	/// The bar is created from its prefab on first access. In testing it is never created and this
	/// returns null; UpdateMovementBarPosition checks for that case.
	/// </summary>
	public ItemMovementBar MovementBar
	{
		get
		{
			if (movementBar == null && !HossimSettings.IsTesting)
			{
				GameObject movementBarObj = Instantiate(ResourcesManager.Instance.HorizontalMovementBarPrefab);
				movementBar = movementBarObj.GetComponentInChildren<ItemMovementBar>();
			}
			return movementBar;
		}
	}
	public UIElement GeneralInfoMessage;
	private TextMeshProUGUI GeneralInfoText;

    private GameObject fingerHoldBar;
    /// <summary>
    /// Created on first access. Every read also fetches the FingerHeldDownBar script again, so
    /// fingerHoldBarScript is only set once this property has been read; UpdateFingerHoldBar reads
    /// it before using the script.
    /// </summary>
    public GameObject FingerHoldBar
    {
        get
        {
            if (fingerHoldBar == null)
            {
                fingerHoldBar = Instantiate(ResourcesManager.Instance.FingerHeldBarPrefab);
            }
            this.fingerHoldBarScript = this.fingerHoldBar.GetComponentInChildren<FingerHeldDownBar>();
            return fingerHoldBar;
        }
    }
    private FingerHeldDownBar fingerHoldBarScript;

	public UIElement[] PopupBubbles;

    public MainUIController MainUIController;
    public AdvisorUIController AdvisorUIController;

    public bool ShouldShowDelayedLevelUp = false;

    /// <summary>
    /// Running UpdateUIState in Awake sets the starting panel visibility from the game state.
    /// GeneralInfoText is cached here, and ShowInfoMessage does nothing while it is null.
    /// </summary>
    void Awake()
    {
        this.UpdateUIState();
        this.ToggleCheatButtons();
        if (GeneralInfoMessage != null)
        {
            GeneralInfoText = GeneralInfoMessage.GetComponentInChildren<TextMeshProUGUI>();
        }
    }

    void Start ()
    {
        // The return button starts hidden with its localized label; VisitHospital shows it.
        if (ReturnToHospitalButtonText != null)
        {
            ReturnToHospitalButton.gameObject.SetActive(false);
            string visitingText = LocalizationManager.GetText("UI_CITY_RETURN_TEXT");
            ReturnToHospitalButtonText.text = visitingText;
        }
	}
	
    public void HospitalLoadingStarted()
    {
        if (HossimSettings.IsTesting)
        {
            return;
        }

        this.LoadingScreenUIController.ToggleLoadingScreen(true);
    }

	/// <summary>
	/// The order matters. First the camera snaps to maximum zoom and animates toward the initial
	/// zoom. Then one path is chosen: visiting, a new player's first tutorial, or resuming a
	/// tutorial or showing the welcome dialog. The shared panels are refreshed next, and the
	/// loading screen closes last.
	/// </summary>
	public void HospitalLoadingFinished()
	{
		if (HossimSettings.IsTesting)
		{
			return;
		}

        // snap camera to zoomed-in state
        Camera.main.orthographicSize = HossimSettings.MaxZoomLevel;

        CameraManager.Instance.AnimateCameraZoom(HossimSettings.InitialCameraZoom, 4f);

        // A visit hides the loading screen and returns early. It skips the tutorial, the welcome
        // dialog, and the main UI, warehouse and vehicle panel refreshes below.
        if (GameStateManager.IsVisitingHospital)
        {
            this.LoadingScreenUIController.ToggleLoadingScreen(false);
            return;
        }
        else if (PlayerProfile.CurrentPlayer.IsNewlyRegistered)
        {
            TutorialManager.Instance.StartFirstTutorial();
        }
        else
        {
            // in case the game was suspended for tutorial mid-way (and player had to close the app)
            TutorialManager.Instance.InitTutorialState();

            // An active guided tutorial gets its pointer arrow instead of the welcome dialog.
            if (TutorialManager.Instance.IsGuidedTutorialActive)
            {
                this.TutorialUIController.UpdateTutorialPointerArrow();
            }
            else
            {
                this.WelcomeUIController.ToggleVisibility(true);
            }
        }

        this.MainUIController.HospitalLoaded();
        WarehouseShopController.Refresh();
        HelicopterUIController.HospitalLoadingFinished();
        AmbulanceUIController.HospitalLoadingFinished();
        // The flag is used once: the city view reopens after returning from a neighbour, and the
        // flag is cleared so later loads do not reopen it.
        if (NeighbourRequestManager.Instance.ReturningFromNeighbour)
        {
            this.CityUIController.ToggleVisibility(true);
            NeighbourRequestManager.Instance.ReturningFromNeighbour = false;
        }
        this.LoadingScreenUIController.ToggleLoadingScreen(false);
    }
    
    public void AppRegainedFocus()
    {
        RateGameUIController.Instance.AppRegainedFocus();
    }

    /// <summary>
    /// Closes all panels, then shows the return button. The side buttons and resource bars are
    /// turned off.
    /// </summary>
    public void VisitHospital()
    {
        HideAllUIElements();
        this.ReturnToHospitalButton.gameObject.SetActive(true);
        this.ToggleMainLeftRightButtons(false);
        this.ToggleMainResourceBars(false);
    }

    /// <summary>
    /// The two Toggle methods force false while IsVisitingHospital is set. So this brings the
    /// buttons and bars back only if that flag has been cleared before the call.
    /// </summary>
    public void ReturnToOwnHospital()
    {
        this.ReturnToHospitalButton.gameObject.SetActive(false);
        this.ToggleMainLeftRightButtons(true);
        this.ToggleMainResourceBars(true);
    }
    
    /// <summary>
    /// Shows at most one follow-up, in priority order: a deferred level-up, then a claimable daily
    /// reward, then the premium sale popup. Using the deferred level-up clears its flag.
    /// </summary>
    public void WelcomeDialogHidden()
    {
        if (this.ShouldShowDelayedLevelUp)
        {
            this.ShouldShowDelayedLevelUp = false;
            this.LevelUpUIController.Refresh();
        }
        else if (DailyLoginManager.Instance.IsRewardAvailableForClaiming)
        {
            DailyStreakUIPanel.ToggleVisibility(true);
        }
        else if (PremiumSaleUIDialog.ShouldShowPopupOnLoad())
        {
            UISingleton<PremiumSaleUIDialog>.Instance.ToggleVisibility(true);
        }
    }

    /// <summary>
    /// HideUIForIdle always runs first, so each state's Show method only has to turn things on. Any
    /// state not listed keeps just the idle hiding.
    /// </summary>
    public void UpdateUIState()
    {
        HideUIForIdle();
        switch (GameStateManager.Instance.CurrentGameState)
        {
            case GameState.Idle:
                ShowIdleStateUI();
                break;
            case GameState.RoomPlacement:
                ShowNewRoomUI();
                break;
            case GameState.PropPlacement:
                ShowNewPropUI();
                break;
            case GameState.PropDetails:
                ShowPropDetailsUI();
                break;
            case GameState.RoomDetails:
                ShowRoomDetailsUI();
                break;
            case GameState.RoomMovement:
                ShowRoomMovementUI();
                break;
            case GameState.PropMovement:
                ShowPropMovementUI();
                break;
            case GameState.PersonDetails:
                ShowPersonDetailsStateUI();
                break;
            default:
                break;
        }
    }

    #region State button showing
    private void ShowIdleStateUI()
    {
        ToggleMainLeftRightButtons(true);
    }

    /// <summary>
    /// Showing is turned into hiding while visiting a hospital. Both button groups are addressed by
    /// name through UIUtil.
    /// </summary>
    public void ToggleMainLeftRightButtons(bool show)
    {
        if (show && GameStateManager.IsVisitingHospital)
        {
            show = false;
        }
        UIUtil.ShowHideUiElement("main_right_buttons", show, false);
        UIUtil.ShowHideUiElement("main_left_buttons", show, false);
    }

    public void ToggleMainResourceBars(bool show)
    {
        if (show && GameStateManager.IsVisitingHospital)
        {
            show = false;
        }
        this.MainResourceBars.gameObject.SetActive(show);
    }

    /// <summary>
    /// Prop details run only when a current prop exists. They hide the movement bar and the side
    /// buttons.
    /// </summary>
    private void ShowPropDetailsUI()
    {
		Prop prop = GameController.Instance.CurrentProp;
		if (prop == null)
		{
			return;
		}
		ShowItemDetailsStateUI();
		ToggleMainLeftRightButtons(false);
    }

    /// <summary>
    /// Room details need a current room. They show the room panel and hide the movement bar.
    /// </summary>
    private void ShowRoomDetailsUI()
    {
        if (GameController.Instance.CurrentRoom == null)
        {
            return;
        }
        Room room = GameController.Instance.CurrentRoom;
        ShowItemDetailsStateUI();
        RoomUIController.ToggleVisibility(true);
		MovementBar.ToggleVisibility(false);
		int i = 0;
		if (room.IsUnderConstruction)
		{
			i = RoomManager.ConstructionSites.Count;
		}
		else
		{
			i = RoomManager.PlacedRooms.Count;
		}
    }

    /// <summary>
    /// A new prop needs both the prop and its GridItemController. The movement bar is placed over
    /// the item's GameObject and a tip is shown for it. ShowNewRoomUI below does the same for
    /// rooms.
    /// </summary>
    private void ShowNewPropUI()
    {
        if (GameController.Instance.CurrentProp == null || GameController.Instance.CurrentProp.GridItemController == null)
        {
			return;
		}
		ShowNewItemStateUI();
		UpdateMovementBarPosition(GameController.Instance.CurrentProp.GridItemController.GetGameObject());
		this.TipManager.ShowTipForItem(GameController.Instance.CurrentProp);
	}

	private void ShowNewRoomUI()
	{
		if (GameController.Instance.CurrentRoom == null || GameController.Instance.CurrentRoom.GridItemController == null)
		{
			return;
		}
		ShowNewItemStateUI();
		UpdateMovementBarPosition(GameController.Instance.CurrentRoom.GridItemController.GetGameObject());
		this.TipManager.ShowTipForItem(GameController.Instance.CurrentRoom);
	}

	private void ShowPropMovementUI()
	{
		ShowItemMovementStateUI();
	}

	private void ShowRoomMovementUI()
	{
		ShowItemMovementStateUI();
	}

	private void ShowNewItemStateUI()
	{
		ShowItemMovementStateUI();
	}

    /// <summary>
    /// Shared by the new-item and moving states of both rooms and props: the bar is shown and the
    /// side buttons are hidden.
    /// </summary>
    private void ShowItemMovementStateUI()
    {
        MovementBar.ToggleVisibility(true);
        ToggleMainLeftRightButtons(false);
    }

    private void ShowItemDetailsStateUI()
    {
        MovementBar.ToggleVisibility(false);
    }

    /// <summary>
    /// A patient held by a PatientDialogPanel-type blocker gets the VIP or normal dialog panel
    /// refreshed, and only Refresh is called. Other patients get the matching info panel refreshed
    /// and shown. Staff open the StaffInfoUIController singleton. A person who is neither only
    /// loses the side buttons.
    /// </summary>
    private void ShowPersonDetailsStateUI()
	{
		if (GameController.Instance.CurrentPerson == null)
		{
			return;
		}
        ToggleMainLeftRightButtons(false);

		Patient patient = GameController.Instance.CurrentPerson as Patient;
		if (patient != null)
        {
            if (patient.CurrentBlocker != null && patient.CurrentBlocker as PatientDialogBlocker != null)
            {
                if (patient.PatientClass == PatientClass.Vip)
                {
                    this.VipPatientDialogPanel.Refresh(patient);
                }
                else
                {
                    PatientDialogPanel.Refresh(patient);
                }
            }
            else
            {
                if (patient.PatientClass == PatientClass.Vip)
                {
                    this.VipPatientInfoController.Refresh(patient);
                    this.VipPatientInfoController.ToggleVisibility(true);
                }
                else
                {
                    this.PatientInfoController.Refresh(patient);
                    this.PatientInfoController.ToggleVisibility(true);
                }
            }
		}
		Staff staff = GameController.Instance.CurrentPerson as Staff;
		if (staff != null)
		{
            UISingleton<StaffInfoUIController>.Instance.ToggleVisibility(true);
		}
	}
    #endregion

    /// <summary>
    /// Hides the panels that no state keeps open, plus all popup bubbles. Nothing happens in
    /// testing.
    /// </summary>
    public void HideUIForIdle()
	{
		if (HossimSettings.IsTesting)
		{
			return;
		}
		MovementBar.ToggleVisibility(false);
        AdvisorUIController.ToggleVisibility(false);
        ShopUIController.ToggleVisibility(false);
        this.CityUIController.ToggleVisibility(false);
        this.PatientMassCureController.ToggleVisibility(false);
		this.PatientInfoController.ToggleVisibility(false);
        this.VipPatientInfoController.ToggleVisibility(false);
        this.TipManager.ToggleVisibility(false);
		HideAllPopupBubbles();
	}

	/// <summary>
	/// RevertToIdle and UpdateUIState run before the testing check, so the game state resets even
	/// in tests. Singleton dialogs are hidden only when DoesInstanceExist reports an instance.
	/// GenericAdvisorDialog and GenericInputDialog are used directly.
	/// </summary>
	public void HideAllUIElements()
	{
		// reset
		GameController.Instance.RevertToIdle();
		UpdateUIState();

		if (HossimSettings.IsTesting)
		{
			return;
		}
        this.MainUIController.ToggleBottomRightButtonList(false);
        this.RoomUpgradeUIController.ToggleVisibility(false);
        RoomUIController.ToggleVisibility(false);
        RoomUIController.QueueController.ToggleVisibility(false);
        this.QuestUIController.ToggleVisibility(false);
        this.PatientUnlockedPopup.ToggleVisibility(false);
        this.PatientDialogPanel.ToggleVisibility(false);
        this.VipPatientDialogPanel.ToggleVisibility(false);
        PatientMassCureController.ToggleVisibility(false);
        GlobalEffectsController.ToggleVisibility(false);
        LevelUpUIController.ToggleVisibility(false);
        ReputationLevelUpUIController.ToggleVisibility(false);
        this.StaffHiringUIController.ToggleVisibility(false);
        RoomStaffUIController.ToggleVisibility(false);
        this.CityUIController.ToggleVisibility(false);
        this.WarehouseShopController.ToggleVisibility(false);
        this.CraftingUIController.ToggleVisibility(false);
        this.ResearchUIController.ToggleVisibility(false);
        this.AdvisorUIController.ToggleVisibility(false);
        this.AmbulanceUIController.ToggleVisibility(false);
        this.HelicopterUIController.ToggleVisibility(false);
        this.WelcomeUIController.ToggleVisibility(false);
        this.PaintShopUIPanel.ToggleVisibility(false);
        this.DailyStreakUIPanel.ToggleVisibility(false);
        // The boosters popup reference may be unset, so it is checked before use.
        if (this.GlobalBoostersPopupController != null)
        {
            this.GlobalBoostersPopupController.ToggleVisibility(false);
        }
		GenericAdvisorDialog.Instance.ToggleVisibility(false);
		if (UISingleton<PremiumSaleUIDialog>.DoesInstanceExist())
		{
			UISingleton<PremiumSaleUIDialog>.Instance.ToggleVisibility(false);
		}
		if (UISingleton<GiftBoxUIController>.DoesInstanceExist())
		{
			UISingleton<GiftBoxUIController>.Instance.ToggleVisibility(false);
		}
		if (UISingleton<SettingsUIController>.DoesInstanceExist())
		{
			UISingleton<SettingsUIController>.Instance.ToggleVisibility(false);
		}
		if (UISingleton<GenericOptionDialog>.DoesInstanceExist())
		{
			UISingleton<GenericOptionDialog>.Instance.ToggleVisibility(false);
		}
		if (UISingleton<PurchaseBlockPanel>.DoesInstanceExist())
		{
			UISingleton<PurchaseBlockPanel>.Instance.ToggleVisibility(false);
		}
		if (UISingleton<BeautyLevelDialog>.DoesInstanceExist())
		{
			UISingleton<BeautyLevelDialog>.Instance.ToggleVisibility(false);
		}
		if (UISingleton<PatientLibraryPanel>.DoesInstanceExist())
		{
			UISingleton<PatientLibraryPanel>.Instance.ToggleVisibility(false);
		}
		if (UISingleton<WarehouseUIController>.DoesInstanceExist())
		{
			UISingleton<WarehouseUIController>.Instance.ToggleVisibility(false);
		}
		if (UISingleton<StaffPanelController>.DoesInstanceExist())
		{
			UISingleton<StaffPanelController>.Instance.ToggleVisibility(false);
		}
		if (UISingleton<ReputationLevelDialog>.DoesInstanceExist())
		{
			UISingleton<ReputationLevelDialog>.Instance.ToggleVisibility(false);
		}
		if (UISingleton<PlayerLevelDialog>.DoesInstanceExist())
		{
			UISingleton<PlayerLevelDialog>.Instance.ToggleVisibility(false);
		}
		GenericInputDialog.Instance.ToggleVisibility(false);
		FeedbackDialog.ToggleVisibility(false);
	}

	/// <summary>
	/// A null array is skipped; each bubble is hidden through UIUtil.
	/// </summary>
	public void HideAllPopupBubbles()
	{
		if (PopupBubbles != null)
		{
			for (int i = 0; i < PopupBubbles.Length; i++)
			{
				UIUtil.ShowHideUiElement(PopupBubbles[i], false, false);
			}
		}
	}

	/// <summary>
	/// The bar sits at a fixed offset from the object and is then shown. An object at (10, 0, 10)
	/// puts it at (-5, 19, -5). A null object, or a null bar in testing, changes nothing.
	/// </summary>
	public void UpdateMovementBarPosition(GameObject WorldObject)
	{
		if (WorldObject == null || MovementBar == null)
		{
			return;
		}
		Vector3 targetPos = WorldObject.transform.position + new Vector3(-15f, 19f, -15f);
		MovementBar.transform.position = targetPos;
		this.MovementBar.ToggleVisibility(true);
	}

    /// <summary>
    /// With an object given, the bar moves to its position plus (1, 1, 1). A null object leaves the
    /// bar where it was but still passes timeDown to UpdateBar.
    /// </summary>
    public void UpdateFingerHoldBar(GameObject worldObject, float timeDown)
    {
        if (this.FingerHoldBar == null)
        {
            return;
        }
        if (worldObject != null)
        {
            Vector3 targetPos = worldObject.transform.position + new Vector3(1f, 1f, 1f);
            this.FingerHoldBar.transform.position = targetPos;
        }
        this.fingerHoldBarScript.UpdateBar(timeDown);
    }

    public void LibraryButtonClicked()
    {
        UISingleton<PatientLibraryPanel>.Instance.ToggleVisibility(true);
    }

    public void WarehouseButtonClicked()
    {
        UISingleton<WarehouseUIController>.Instance.ToggleVisibility(true);
    }
    #region Player changes

    /// <summary>
    /// Nothing is shown in testing, while visiting, during a guided tutorial, or at level 0. During
    /// loading, saving or time simulation the popup is deferred through ShouldShowDelayedLevelUp,
    /// which WelcomeDialogHidden uses later.
    /// </summary>
    public void PlayerLeveledUp()
    {
        if (!ShouldShowLevelUpPopup())
        {
            return;
        }

        if (ShouldDelayLevelUpPopup())
        {
            this.ShouldShowDelayedLevelUp = true;
        }
        else
        {
            this.LevelUpUIController.Refresh();            
        }
    }

    bool ShouldShowLevelUpPopup()
    {
        if (HossimSettings.IsTesting || GameStateManager.IsVisitingHospital || TutorialManager.Instance.IsGuidedTutorialActive)
        {
            return false;
        }

        if (PlayerProfile.CurrentPlayer.Level == 0)
        {
            return false;
        }

        return true;
    }

    bool ShouldDelayLevelUpPopup()
    {
        if (GameStateManager.IsLoadingSavingHospital || GameStateManager.IsSimulatingTime)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// These methods only change the displayed counters. The cheat handlers below update
    /// PlayerProfile first and then call them.
    /// </summary>
    public void PlayerReceivedMoney(long amount)
    {
        if (HossimSettings.IsTesting || GameStateManager.IsVisitingHospital)
        {
            return;
        }

        MainUIController.AddShownMoney(amount);
    }

    /// <summary>
    /// Currency.Normal goes to the money counter, and every other currency goes to the premium
    /// counter.
    /// </summary>
    public void PlayerReceivedMoney(long amount, Currency currency)
    {
        if (HossimSettings.IsTesting || GameStateManager.IsVisitingHospital)
        {
            return;
        }
        if (currency == Currency.Normal)
        {
            this.MainUIController.AddShownMoney(amount);
        }
        else
        {
            this.MainUIController.AddShownPremiumMoney(amount);
        }
    }

    /// <summary>
    /// Also refreshes the level dialog's experience bar when that dialog exists.
    /// </summary>
    public void PlayerReceivedExp(long amount) 
    {
        if (HossimSettings.IsTesting || GameStateManager.IsVisitingHospital)
        {
            return;
        }

        MainUIController.AddShownExp(amount);

        if (UISingleton<PlayerLevelDialog>.DoesInstanceExist())
        {
            UISingleton<PlayerLevelDialog>.Instance.RefreshExpBar();
        }
    }

    /// <summary>
    /// Also refreshes the reputation dialog's bar when that dialog exists.
    /// </summary>
    public void PlayerReceivedRep(long amount)
    {
        if (HossimSettings.IsTesting || GameStateManager.IsVisitingHospital)
        {
            return;
        }

        MainUIController.AddShownRep(amount);
        if (UISingleton<ReputationLevelDialog>.DoesInstanceExist())
        {
            UISingleton<ReputationLevelDialog>.Instance.RefreshReputationBar();
        }
    }

    public void PlayerReceivedPremiumMoney(long amount)
    {
        if (HossimSettings.IsTesting || GameStateManager.IsVisitingHospital)
        {
            return;
        }

        MainUIController.AddShownPremiumMoney(amount);
    }

    public void PlayerIncreasedHospitalBeauty(long amount)
    {
        if (HossimSettings.IsTesting || GameStateManager.IsVisitingHospital)
        {
            return;
        }

        MainUIController.AddShownHospitalBeauty(amount);        
    }

    #endregion

    #region General Info Message

    /// <summary>
    /// Seconds the message stays up, waited out with WaitForSeconds.
    /// </summary>
    private static float infoMessageTimeShown = 2f;
    private Coroutine infoHideCoroutine;

    /// <summary>
    /// A new message stops any pending hide and starts a fresh one, so each message gets the full 2
    /// seconds. A message at 0 s followed by another at 1.5 s is hidden at 3.5 s, not at 2 s.
    /// </summary>
    public void ShowInfoMessage(string text)
    {
        if (HossimSettings.IsTesting)
        {
            return;
        }

        if (text == null || GeneralInfoText == null)
        {
            return;
        }

        GeneralInfoText.text = text;
        UIUtil.ShowHideUiElement(GeneralInfoMessage, true, false);
        if (infoHideCoroutine != null)
        {
            StopCoroutine(infoHideCoroutine);
        }
        this.infoHideCoroutine = StartCoroutine(HideInfoMessageCoroutine());
    }

    IEnumerator HideInfoMessageCoroutine()
    {
        if (GeneralInfoMessage == null)
        {
            yield break;
        }

        yield return new WaitForSeconds(infoMessageTimeShown);

        // Hides only if the message is still active in the hierarchy.
        if (GeneralInfoMessage.gameObject.activeInHierarchy)
        {
            UIUtil.ShowHideUiElement(GeneralInfoMessage, false, false);
        }
    }

    #endregion
    
    #region Cheat buttons
    public GameObject MoneyCheatButton;
    public GameObject ExpCheatButton;
    public GameObject PremiumMoneyCheatButton;
    public GameObject RepCheatButton;

    /// <summary>
    /// Called from Awake; each assigned cheat button is shown only when IsDebug is set.
    /// </summary>
    public void ToggleCheatButtons()
    {
        bool isDebugCheatsActive = HossimSettings.IsDebug;
        if (this.MoneyCheatButton != null)
        {
            this.MoneyCheatButton.gameObject.SetActive(isDebugCheatsActive);
        }
        if (this.ExpCheatButton != null)
        {
            this.ExpCheatButton.gameObject.SetActive(isDebugCheatsActive);
        }
        if (this.PremiumMoneyCheatButton != null)
        {
            this.PremiumMoneyCheatButton.gameObject.SetActive(isDebugCheatsActive);
        }
        if (this.RepCheatButton != null)
        {
            this.RepCheatButton.gameObject.SetActive(isDebugCheatsActive);
        }
    }

    /// <summary>
    /// Adds 5000 money to the profile and the display in debug builds; other builds only log a
    /// warning. The premium (100) and reputation (5) cheats below follow the same pattern.
    /// </summary>
    public void MoneyCheatButtonClicked()
    {
        if (HossimSettings.IsDebug)
        {
            int cheatedMoney = 5000;
            PlayerProfile.CurrentPlayer.ReceiveMoney(cheatedMoney);
            this.PlayerReceivedMoney(cheatedMoney);
        }
        else
        {
            Debug.LogWarning("Cheating is not enabled, cannot add money and exp!");
        }
    }

    /// <summary>
    /// Grants a third of the gap between the next and current level requirements, scaled by a
    /// random factor from 1 to 1.5 and then truncated. A gap of 1300 minus 1000 gives 100, so the
    /// grant is 100 to 150.
    /// </summary>
    public void ExpCheatButtonClicked()
    {
        if (HossimSettings.IsDebug)
        {
            long max = PlayerProfile.CurrentPlayer.ExpRequiredForNextLevel();
            long current = PlayerProfile.CurrentPlayer.ExpRequiredForCurrentLevel();
            long diff = (max - current) / 3;
            diff = (long)(diff * (1f + UnityEngine.Random.Range(0f, 0.5f)));
            PlayerProfile.CurrentPlayer.ReceiveExp(diff);
            UIController.Instance.PlayerReceivedExp(diff);
        }
        else
        {
            Debug.LogWarning("Cheating is not enabled, cannot add exp!");
        }
    }

    public void PremiumMoneyCheatButtonClicked()
    {
        if (HossimSettings.IsDebug)
        {
            int cheatedPremiumMoney = 100;
            PlayerProfile.CurrentPlayer.ReceivePremiumMoney(cheatedPremiumMoney);
            this.PlayerReceivedPremiumMoney(cheatedPremiumMoney);
        }
        else
        {
            Debug.LogWarning("Cheating is not enabled, cannot add premium money!");
        }
    }

    public void ReputationCheatButtonClicked()
    {
        if (HossimSettings.IsDebug)
        {
            int cheatedReputation = 5;
            PlayerProfile.CurrentPlayer.ReceiveReputation(cheatedReputation);
            UIController.Instance.PlayerReceivedRep(cheatedReputation);
        }
        else
        {
            Debug.LogWarning("Cheating is not enabled, cannot add reputation!");
        }
    }

    #endregion
}
