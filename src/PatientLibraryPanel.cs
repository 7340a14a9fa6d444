/*
 * Builds the illness library and shows its details. At init it creates one card per illness type,
 * skipping None and special types, then sorts the cards by required reputation and reorders them
 * in the hierarchy to match. Showing the panel refreshes the tab names, the cards, the overall
 * cure rate and the stats list, then opens the stats panel and hides the book panel. Selecting a
 * card stores its illness in selectedCard and fills the detail view: portrait, name, starting
 * health, health loss wording, description and required rooms. Rooms the player has not placed are
 * drawn in grayscale. Hiding clears the card selection kept through PatientLibraryCardItem.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using TMPro;


/// <summary>
/// The class for the library/Action panel.
/// </summary>
public class PatientLibraryPanel : UISingleton<PatientLibraryPanel>
{
    /// <summary>
    /// Element names passed one by one to UIUtil.ShowHideUiElement by ToggleVisibility.
    /// </summary>
    private static readonly string[] DoozyUIElements = new string[]
    {
        "patient_library",
        "patient_library_mask",
        "patient_library_selected_card"
    };

    #region EDITOR
    public DoozyUI.UIElement IllnessBookPanel;
    public DoozyUI.UIElement IllnessStatsPanel;

    public GameObject PatientCardsList;

    /// <summary>
    /// Filled once by CreatePatientCards. After sorting, its order matches the cards' sibling
    /// order.
    /// </summary>
    private List<PatientLibraryCardItem> patientCards;

    /// <summary>
    /// The illness whose details RefreshSelectedCard shows. Only PatientCardClicked sets it.
    /// </summary>
    private IllnessType selectedCard;
    
    public DoozyUI.UIElement SelectedCardElement;
    public Image SelectedCardImage;
    public TextMeshProUGUI SelectedCardName;
    public TextMeshProUGUI SelectedCardStartingHealth;
    public TextMeshProUGUI SelectedCardHealthLoss;
    public TextMeshProUGUI SelectedCardDescription;
    public TextMeshProUGUI RequiredText;
    public List<SimpleItemDisplayCard> CardRequiredRooms;

    public IllnessStatsListController   IllnessStatsList;
    public TextMeshProUGUI              TabStatsName;
    public TextMeshProUGUI              TabLibraryName;
    public TextMeshProUGUI              OverallCureRateText;

    #endregion
    #region METHODS

    /// <summary>
    /// Initializes this instance.
    /// </summary>
    protected override void Init()
    {
        // Cards are created once here. Later refreshes only update the existing cards.
        CreatePatientCards();
    }
    /// <summary>
    /// Creates the patient cards.
    /// </summary>
    private void CreatePatientCards()
    {
        patientCards = new List<PatientLibraryCardItem>();
        IEnumerable<IllnessType> illnessTypes
            = EnumUtil.GetValues<IllnessType>();

        foreach (IllnessType illnessType in illnessTypes)
        {
            if (IllnessManager.IsIllnessTypeSpecial(illnessType)
                || illnessType == IllnessType.None)
            {
                continue;
            }
            // CreatePatientCard appends each card to patientCards itself, so the list is complete
            // when the loop ends.
            PatientLibraryCardItem card = CreatePatientCard(illnessType);
        }


        // Order the cards by the required reputation
        patientCards.Sort((c1, c2) =>
            {
                Illness ill1 = IllnessManager.GetIllnessByType(c1.IllnessType);
                Illness ill2 = IllnessManager.GetIllnessByType(c2.IllnessType);
                // If either illness lookup fails, the pair compares as equal instead of throwing.
                if (ill1 == null || ill2 == null)
                {
                    return 0;
                }
                return ill1.RequiredReputation.CompareTo(ill2.RequiredReputation);
            }
        );
        // Sorting the list does not move the objects. Setting sibling indexes makes the layout
        // follow the list, so the lowest-reputation card becomes the first child.
        for (int i = 0; i < patientCards.Count; i++)
        {
            patientCards[i].transform.SetSiblingIndex(i);
        }
    }

    /// <summary>
    /// Creates the patient card.
    /// </summary>
    /// <param name="illnessType">Type of the illness.</param>
    /// <returns></returns>
    private PatientLibraryCardItem CreatePatientCard(IllnessType illnessType)
    {
        GameObject patientCardObj = Instantiate(ResourcesManager.Instance.PatientLibraryListItemPrefab);
        // Passing false keeps the prefab's local layout values under the list instead of
        // preserving its world position.
        patientCardObj.transform.SetParent(PatientCardsList.transform, false);

        PatientLibraryCardItem patientCard = patientCardObj.GetComponent<PatientLibraryCardItem>();

        patientCard.Init(illnessType);
        patientCards.Add(patientCard);

        return patientCard;
    }

    private void Refresh()
    {
        // Runs headlines, cards, cure rate, then the optional stats list. Refreshing the cards
        // also reselects CommonCold.
        RefreshLibraryHeadlineAndTabs();
        RefreshPatientCards();
        RefreshOverallCureRate();
        if (IllnessStatsList != null)
        {
            IllnessStatsList.Refresh();
        }
    }

    public void RefreshLibraryHeadlineAndTabs()
    {
        TabStatsName.text = LocalizationManager.GetText("UI_LIBRARY_TAB_STATS_NAME");
        TabLibraryName.text = LocalizationManager.GetText("UI_LIBRARY_TAB_LIBRARY_NAME");
    }
    public void RefreshPatientCards()
    {
        // CommonCold is selected first, so the detail view shows it after every card refresh.
        PatientCardClicked(IllnessType.CommonCold);

        // Refresh all cards to check for any new additions (discovered or undiscovered)
        for (int i = 0; i < patientCards.Count; i++)
        {
            if (patientCards[i] != null)
            {
                patientCards[i].Refresh();
            }
        }
    }

    /// <summary>
    /// Refreshes the selected card.
    /// </summary>
    public void RefreshSelectedCard()
    {
        Illness illness
            = IllnessManager.GetIllnessByType(selectedCard);
        // An unknown illness returns early and leaves the previous details on screen.
        if (illness == null)
        {
            return;
        }

        if (SelectedCardImage != null)
        {
            PatientSubClass patientSubClass
                = IllnessManager.GetPatientSubClassForIllness(selectedCard);
            // The portrait comes from the illness's patient sub class together with the illness
            // type.
            Sprite illnessSprite = PersonManager.GetPatientPortrait(patientSubClass, illness.IllnessType);
            SelectedCardImage.sprite = illnessSprite;
        }

        if (SelectedCardName != null)
        {
            SelectedCardName.text = illness.Name;
        }

        RefreshSelectedCardIllnessStats(illness);
        RefreshSelectedCardRequiredRooms(illness);
    }

    /// <summary>
    /// Refreshes the selected card illness statistics.
    /// </summary>
    /// <param name="illness">The illness.</param>
    private void RefreshSelectedCardIllnessStats(Illness illness)
    {
        if (illness != null)
        {
            // average starting health
            string averageStartingHealth
                = string.Format("{0} %", illness.AverageStartingHealth);

            float healthLossInterval = illness.HealthLossInterval;
            float healthLossAmount = illness.HealthLossAmount;
            // health loss speed word
            string healthLoss
                = IllnessManager.GetHealthLossSpeedDescription(healthLossInterval, healthLossAmount);

            string description = illness.Description;

            SelectedCardStartingHealth.text = averageStartingHealth;
            SelectedCardHealthLoss.text = healthLoss;
            SelectedCardDescription.text = description;
        }
    }

    private void RefreshSelectedCardRequiredRooms(Illness illness)
    {
        RequiredText.text 
            = UIUtil.GetColoredText(Constants.HexColorYellow,
                                    LocalizationManager.GetText("UI_ILLNESSFOUND_REQUIRES_HEADLINE"));

        // With a null illness the list stays empty, so the first loop is skipped and every room
        // card is hidden.
        List<RoomType> rooms = new List<RoomType>();
        if (illness != null)
        {
            rooms = illness.RoomsToVisit;
        }

        // The index i is shared by both loops, so hiding starts where filling stopped. With 2
        // rooms and 4 cards, cards 0 and 1 are filled and cards 2 and 3 are hidden.
        int i = 0;
        for (; i < rooms.Count && i < CardRequiredRooms.Count; i++)
        {
            RoomType roomType = rooms[i];

            Sprite roomSprite = RoomDefinition.GetRoomIcon(roomType);
            string roomShortName = RoomDefinition.GetRoomShortName(roomType);
            string roomName = RoomDefinition.GetRoomName(roomType);


            CardRequiredRooms[i].Init(roomSprite, roomName, roomShortName, false, false);

            bool playerHasRoomTypePlaced = RoomManager.GetPlacedRoomsCount(roomType) > 0;
            // A room type with no placed room gets the grayscale material. A placed one gets null.
            Material grayScaleMat = playerHasRoomTypePlaced ? null : ResourcesManager.Instance.GrayscaleMat;
            CardRequiredRooms[i].SetMaterial(grayScaleMat);
        }
        for (; i < CardRequiredRooms.Count; i++)
        {
            CardRequiredRooms[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Selects the clicked patient card.
    /// </summary>
    public void PatientCardClicked(IllnessType illnessType)
    {
        selectedCard = illnessType;

        RefreshSelectedCard();
        // The selected card element is shown only after its fields have been filled.
        UIUtil.ShowHideUiElement(SelectedCardElement, true, false);
    }

    /// <summary>
    /// Refreshes the overall cure rate.
    /// </summary>
    public void RefreshOverallCureRate()
    {
        float cureRate
            = PlayerStatsManager.GetOverallCureRate();
        RefreshOveralCureRateText(cureRate);
    }

    /// <summary>
    /// Refreshes the overal cure rate text.
    /// </summary>
    /// <param name="cureRate">The cure rate.</param>
    private void RefreshOveralCureRateText(float cureRate)
    {
        string color = Constants.HexColorGreen;
        // Colour bands: below 0.3 is red, 0.3 to below 0.5 is yellow, 0.5 to below 0.7 is white,
        // and 0.7 or above is green. For example, 0.45 is yellow.
        if (cureRate < 0.3f)
        {
            color = Constants.HexColorRed;
        }
        else
        if (cureRate < 0.5f)
        {
            color = Constants.HexColorYellow;
        }
        else
        if (cureRate < 0.7f)
        {
            color = Constants.HexColorWhite;
        }

        if (OverallCureRateText != null)
        {
            string rateString
                = UIUtil.GetColoredText(color, cureRate.ToString("P0"));
            OverallCureRateText.text = rateString;
        }
    }

    /// <summary>
    /// Selects the default illness card.
    /// </summary>
    public void SelectDefaultIllness()
    {
        // Needs at least one card, a first card that is not None, and a discovered CommonCold.
        // After sorting, the first card is the one with the lowest required reputation.
        if (patientCards.Count > 0 &&
            patientCards[0].IllnessType != IllnessType.None &&
            IllnessManager.IsIllnessDiscovered(IllnessType.CommonCold))
        {
            // Marks the first card as selected before the cards refresh, so it is drawn as
            // selected. CommonCold is then shown in the detail view.
            PatientLibraryCardItem.SetSelectedCard(patientCards[0]);
            RefreshPatientCards();
            PatientCardClicked(IllnessType.CommonCold);
        }
    }

    public void OnShow()
    {
        Refresh();
        // Showing the panel always opens on the stats panel with the book panel hidden.
        UIUtil.ShowHideUiElement(IllnessStatsPanel, true, false);
        UIUtil.ShowHideUiElement(IllnessBookPanel, false, false);
    }
    public void OnHide()
    {
        // Clearing the selection through the static setter leaves no card marked the next time the
        // panel opens.
        PatientLibraryCardItem.SetSelectedCard(null);
    }



    public void ToggleVisibility(bool visible)
    {
        for (int i = 0; i < DoozyUIElements.Length; i++)
        {
            UIUtil.ShowHideUiElement(DoozyUIElements[i], visible, false);
        }

        // OnShow or OnHide runs only after the named elements have been toggled.
        if (visible)
        {
            OnShow();
        }
        else
        {
            OnHide();
        }
    }

    #endregion
}
