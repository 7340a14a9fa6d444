/*
 * Runs an alerts drawer with three lists: general, patient and info. Start registers the
 * controller with UIUpdateManager. From then on, UpdateStep adds up frame time while the game is
 * Idle. About once a second it reloads each list's data, updates that tab's count bubble and text,
 * and sums the counts into TotalAlertsCount. If the drawer is in Alerts display mode and the sum
 * has changed, Refresh hides every list and shows only the one selected by currentListMode. The
 * tab handlers set that mode and then call Refresh, and MainAlertsButtonClicked picks the mode
 * itself.
 */
using UnityEngine;
using UnityEngine.UI;
using DoozyUI;
using TMPro;

public class AdvisorUIController : MonoBehaviour, IUpdateableUIElement
{
    private enum ListMode
    {
        General, Patients, Info
    }

    /// <summary>
    /// Selects the single list that Refresh shows. Nothing here resets it when the drawer closes,
    /// so reopening keeps the last tab.
    /// </summary>
    private ListMode currentListMode = ListMode.General;

    [SerializeField]
	private AdvisorListControllerPatientAlerts PatientAlertsList;
    [SerializeField]
    private AdvisorListControllerGeneralAlerts GeneralAlertsList;
    [SerializeField]
    private AdvisorListControllerInfoAlerts InfoAlertsList;

    public GameObject GeneralAlertsCountBubble;
    public TextMeshProUGUI GeneralAlertsCountText;

    public GameObject PatientAlertsCountBubble;
    public TextMeshProUGUI PatientAlertsCountText;

    public GameObject InfoAlertsCountBubble;
    public TextMeshProUGUI InfoAlertsCountText;

    public UIElement AdvisorListDrawer;
    [SerializeField]
    private TabButtonGroupController AlertTabsController;

    public GameObject NoAlertsLabel;

    /// <summary>
    /// Time gathered toward the next refresh tick, counted only while the game state is Idle. The
    /// tick sets it back to zero rather than subtracting the interval, so time beyond one second is
    /// dropped.
    /// </summary>
    private float refreshTimer = 0f;
    private const float RefreshInterval = 1f;

    /// <summary>
    /// Sum of the three list counts from the latest tick. Each Update*Button call adds to it, so it
    /// is only complete after all three have run.
    /// </summary>
    public int TotalAlertsCount = 0;

	public void Start()
	{
        // From here UIUpdateManager drives UpdateStep; the class has no Unity Update method of its
        // own.
        UIUpdateManager.Instance.AddUpdateableElement(this);
	}

    public void UpdateStep(float timeDelta)
    {
        if (GameStateManager.Instance.CurrentGameState != GameState.Idle)
        {
            return;
        }

        refreshTimer += timeDelta;
        if (refreshTimer >= AdvisorUIController.RefreshInterval)
        {
            refreshTimer = 0f;
            // The old total is kept before zeroing because the three button updates add into the
            // field. For example, an old total of 4 and new counts of 2, 1 and 0 give 3, which
            // differs, so the open list is rebuilt.
            int shownAlertsCount = this.TotalAlertsCount;
            this.TotalAlertsCount = 0;
            UpdateGeneralAlertsButton();
            UpdatePatientAlertsButton();
            UpdateInfoAlertsButton();
            if (UIStateManager.DisplayMode == UIDisplayMode.Alerts && this.TotalAlertsCount != shownAlertsCount)
            {
                Refresh();
            }
        }
    }

    public void Refresh()
    {
        // When the game loop says not to update, the lists stay as they were.
        if (!GameLoopController.ShouldRunUpdate())
        {
            return;
        }

        // Hiding all lists first keeps at most one visible. If the selected list field is null,
        // none is shown and NoAlertsLabel keeps its previous state.
        HideAllLists();
        if (currentListMode == ListMode.General)
        {
            RefreshGeneralAlertsList();
        }
        else if (currentListMode == ListMode.Patients)
        {
            RefreshPatientsList();
        }
        else if (currentListMode == ListMode.Info)
        {
            RefreshInfoAlertsList();
        }
    }

    private void HideAllLists()
    {
        if (InfoAlertsList != null)
        {
            InfoAlertsList.gameObject.SetActive(false);
        }
        if (GeneralAlertsList != null)
        {
            GeneralAlertsList.gameObject.SetActive(false);
        }
        if (PatientAlertsList != null)
        {
            PatientAlertsList.gameObject.SetActive(false);
        }

    }

    private void RefreshGeneralAlertsList()
    {
		if (GeneralAlertsList != null)
		{
			// The count is read after the list's own Refresh, so the empty label matches what that
			// call leaves in the list.
			GeneralAlertsList.Refresh();
			GeneralAlertsList.gameObject.SetActive(true);
            int count = GeneralAlertsList.GetDataCount();
			if (this.NoAlertsLabel != null)
			{
				this.NoAlertsLabel.SetActive(count <= 0);
			}
		}
    }

    private void RefreshPatientsList()
    {
        if (PatientAlertsList != null)
        {
            PatientAlertsList.Refresh();
            PatientAlertsList.gameObject.SetActive(true);
            int count = PatientAlertsList.GetDataCount();
            if (this.NoAlertsLabel != null)
            {
                this.NoAlertsLabel.SetActive(count <= 0);
            }
        }
    }

    private void RefreshInfoAlertsList()
    {
        if (InfoAlertsList != null)
        {
            InfoAlertsList.Refresh();
            InfoAlertsList.gameObject.SetActive(true);
            int count = InfoAlertsList.GetDataCount();
            if (this.NoAlertsLabel != null)
            {
                this.NoAlertsLabel.SetActive(count <= 0);
            }
        }
    }

    private void UpdateGeneralAlertsButton()
    {
        int count = GetGeneralAlertsCount();
		if (GeneralAlertsCountBubble != null)
		{
			// The bubble is hidden at zero, but the text is still written, so it reads "0"
			// whenever the bubble is shown again.
			GeneralAlertsCountBubble.SetActive(count > 0);
		}
		if (GeneralAlertsCountText != null)
		{
			GeneralAlertsCountText.text = count.ToString();
		}
        this.TotalAlertsCount += count;
    }

    private void UpdateInfoAlertsButton()
    {
        int count = GetInfoAlertsCount();
		if (InfoAlertsCountBubble != null)
		{
			InfoAlertsCountBubble.SetActive(count > 0);
		}
		if (InfoAlertsCountText != null)
		{
			InfoAlertsCountText.text = count.ToString();
		}
        this.TotalAlertsCount += count;
    }

    private void UpdatePatientAlertsButton()
    {
        int count = GetPatientAlertsCount();
        if (PatientAlertsCountBubble != null)
        {
            PatientAlertsCountBubble.SetActive(count > 0);
        }
        if (PatientAlertsCountText != null)
        {
            PatientAlertsCountText.text = count.ToString();
        }
        this.TotalAlertsCount += count;
    }

    private int GetGeneralAlertsCount(bool reload = true)
    {
        if (GeneralAlertsList != null)
        {   
            GeneralAlertsList.ReloadData();
            return GeneralAlertsList.GetDataCount();
        }
        return 0;
    }

    private int GetInfoAlertsCount(bool reload = true)
    {
        if (InfoAlertsList != null)
        {   
            InfoAlertsList.ReloadData();
            return InfoAlertsList.GetDataCount();
        }
        return 0;
    }

    /// <summary>
    /// All shown callers rely on the default of true. Passing false reads the count without calling
    /// ReloadData first.
    /// </summary>
    private int GetPatientAlertsCount(bool reload = true)
    {
        if (PatientAlertsList != null)
        {
            if (reload)
            {
                PatientAlertsList.ReloadData();
            }
            return PatientAlertsList.GetDataCount();
        }
        return 0;
    }

    #region Button actions

    public void ShowGeneralAlerts()
    {
        this.currentListMode = ListMode.General;
        Refresh();
    }
    public void ShowPatientAlerts()
    {
        this.currentListMode = ListMode.Patients;
        Refresh();
    }
    public void ShowInfoAlerts()
    {
        this.currentListMode = ListMode.Info;
        Refresh();
    }

    /// <summary>
    /// Chooses the first non-empty tab in this order: patients, then general, then info. Each count
    /// call reloads that list's data. Tab indices 0, 1 and 2 map to Patients, General and Info,
    /// which is not the enum's order. For example, 0 patient alerts and 3 general alerts select
    /// General and tab 1.
    /// </summary>
    public void MainAlertsButtonClicked()
    {
        if (GetPatientAlertsCount() > 0)
        {
            this.currentListMode = ListMode.Patients;
            AlertTabsController.TabButtonClicked(0);
        }
        else if (GetGeneralAlertsCount() > 0)
        {
            this.currentListMode = ListMode.General;
            AlertTabsController.TabButtonClicked(1);
        }
        else
        {
            this.currentListMode = ListMode.Info;
            AlertTabsController.TabButtonClicked(2);
        }
        // Showing sets Alerts mode and runs Refresh, so the chosen list appears.
        this.ToggleVisibility(true);
    }

    #endregion

    /// <summary>
    /// Hiding clears the display mode and hides patient thought bubbles. Showing sets Alerts mode
    /// before Refresh, which also lets UpdateStep's change check refresh the list later. The drawer
    /// element is shown or hidden last in both cases.
    /// </summary>
    public void ToggleVisibility(bool show)
    {
        if (!show)
        {
            UIStateManager.DisplayMode = UIDisplayMode.None;
            PatientThoughtDisplayManager.Instance.HideThoughtBubbles();
        }
        else
        {
            UIStateManager.DisplayMode = UIDisplayMode.Alerts;
            this.Refresh();
        }
        UIUtil.ShowHideUiElement(AdvisorListDrawer, show, false);
    }

    public void OnShow()
    {
        // The info dialog appears only if its flag is unset and no guided tutorial is active. The
        // flag is set either way, so a first open during the tutorial means the dialog never
        // appears.
        if (!PlayerPrefsManager.GetIsInfoDialogShown(PlayerPrefsManager.AlertInfoDialogShownKey) &&
            !TutorialManager.Instance.IsGuidedTutorialActive)
        {
            GenericAdvisorDialog.Instance.ShowAlertsInfoDialog();
        }
        PlayerPrefsManager.SetIsInfoDialogShown(PlayerPrefsManager.AlertInfoDialogShownKey, true);
    }

	public void OnHide()
	{
		
	}
}
