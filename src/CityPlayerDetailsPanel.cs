/*
 * Shows one player's name, reputation and level on a panel with a small and a large form, and lets
 * at most one panel be expanded at a time. Init stores the player and Refresh fills the labels,
 * hiding the whole object when there is no player. The static SelectedDetailsPanel setter
 * collapses the previous panel and expands the new one, or flips the same one. Selecting a panel
 * clears the selected map pin, and selecting a pin clears this selection.
 */
using TMPro;
using UnityEngine;

public class CityPlayerDetailsPanel : MonoBehaviour
{
    public bool IsOwnHospital;
    public GameObject LargeDetailsPanel;
    public TextMeshProUGUI ReputationLabel;
    public TextMeshProUGUI LevelLabel;
    public TextMeshProUGUI NameLabel;
    public GameObject SmallDetailsPanel;
    public TextMeshProUGUI SmallName;
    public TextMeshProUGUI SmallLevel;
    public TextMeshProUGUI LevelTitleLabel;
    /// <summary>
    /// Shared by all panels and separate from the map pin's flag of the same name. It records
    /// whether the selected panel is expanded.
    /// </summary>
    protected static bool selectedOpened = false;

    private static CityPlayerDetailsPanel selectedDetailsPanel; // At any one time only one panel can be selected
    private PlayerContainer player;

    public static CityPlayerDetailsPanel SelectedDetailsPanel
    {
        get
        {
            return selectedDetailsPanel;
        }
        set
        {
            if (value == null)
            {
                if (selectedDetailsPanel != null)
                {
                    selectedDetailsPanel.ToggleSelected(false);
                }
                selectedDetailsPanel = value;
            }
            else if (selectedDetailsPanel == value)
            {
                selectedDetailsPanel.ToggleSelected(!selectedOpened);
            }
            else
            {
                if (selectedDetailsPanel != null)
                {
                    selectedDetailsPanel.ToggleSelected(false);
                }

                selectedDetailsPanel = value;
                if (selectedDetailsPanel != null)
                {
                    selectedDetailsPanel.ToggleSelected(true);
                }
            }
        }
    }

    private void Start()
    {
        // Every panel starts collapsed, showing only its small form, and this also resets the
        // shared open flag.
        ToggleSelected(false);
    }

    #region Public methods

    public void Init(PlayerContainer player)
    {
        this.player = player;
        Refresh();
    }

    public void Refresh()
    {
        // A panel with no player stays inactive, so the label refreshes below never run with a
        // null player.
        gameObject.SetActive(player != null);
        if (player == null)
        {
            return;
        }

        RefreshReputationText();
        RefreshLevelText();
        RefreshNameText();
    }

    #endregion

    private void RefreshNameText()
    {
        if (NameLabel != null)
        {
            NameLabel.text = player.PlayerName;
        }

        if (SmallName != null)
        {
            SmallName.text = player.PlayerName;
        }
    }

    private void RefreshReputationText()
    {
        if (ReputationLabel != null)
        {
            ReputationLabel.text = player.Reputation.ToString();
        }
    }

    private void RefreshLevelText()
    {
        // Experience is turned into a level first, and the same display level then goes to both
        // the large and the small label.
        int playerLevel = PlayerProfile.GetPlayerLevelForExp(player.Exp);
        if (LevelLabel != null)
        {
            LevelLabel.text = PlayerProfile.GetUserDisplayLevel(playerLevel).ToString();
        }

        if (SmallLevel != null)
        {
            SmallLevel.text = PlayerProfile.GetUserDisplayLevel(playerLevel).ToString();
        }

        if (LevelTitleLabel != null)
        {
            // Formats the localized level text with an empty argument; the level number itself
            // goes to LevelLabel.
            string levelText = string.Format(LocalizationManager.GetText("LEVEL_TEXT"), string.Empty);
            LevelTitleLabel.text = levelText;
        }
    }

    #region callbacks
    public void ToggleVisibility(bool show)
    {
        gameObject.SetActive(show);
        if (show)
        {
            Refresh();
        }
    }

    #endregion

    public void VisitPlayerButtonClicked()
    {
        if (player != null)
        {
            NeighbourRequestManager.Instance.RequestFetchNeighbour(player.PlayerId, null, player.PlayerName);
        }
    }

    public void SmallDetailsButtonTapped()
    {
        // The player's own hospital panel never expands. For any other panel, selecting it and
        // clearing the map pin selection closes any open pin card.
        if (!IsOwnHospital)
        {
            SelectedDetailsPanel = this;
            CityMapPin.SelectedItem = null;
        }
    }

    private void ToggleSelected(bool selected)
    {
        if (LargeDetailsPanel != null)
        {
            LargeDetailsPanel.gameObject.SetActive(selected);
        }

        if (SmallDetailsPanel != null)
        {
            SmallDetailsPanel.gameObject.SetActive(!selected);
        }

        selectedOpened = selected;
    }

}
