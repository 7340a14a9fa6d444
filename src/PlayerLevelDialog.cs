/*
 * Fills the player level dialog with a title, the current and next level numbers, an experience
 * bar with its text, and cards for what the next level unlocks, or a max-level panel instead. Init
 * caches the unlock cards and refreshes once. OnShow refreshes again each time ToggleVisibility
 * shows the dialog. Visibility is switched through the two DoozyUI element names below, and
 * showing or hiding also hides or restores the main left and right buttons.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class PlayerLevelDialog : UISingleton<PlayerLevelDialog> {

    /// <summary>
    /// Names of the dialog and its mask, which ToggleVisibility shows and hides together.
    /// </summary>
    private static readonly string[] DoozyUIElements = new string[]{
        "player_level_details_dialog",
        "player_level_details_dialog_mask"
    };

    public TextMeshProUGUI CurrentLevelTitle;
    
    public TextMeshProUGUI MaxLevelReachedText;
    
    public TextMeshProUGUI CurrentLevelText;
    public TextMeshProUGUI NextLevelText;
    public LoaderBar PlayerExpProgressBar;

    public GameObject NextLevelUnlocksPanel;
    private List<SimpleItemDisplayCard> NextLevelUnlocks;

    public GameObject MaxLevelInfoPanel;

    protected override void Init() {
        base.Init();
        
        NextLevelUnlocks = new List<SimpleItemDisplayCard>();
        // This must run before Refresh, which indexes this list.
        NextLevelUnlocks.AddRange(NextLevelUnlocksPanel.GetComponentsInChildren<SimpleItemDisplayCard>());

        Refresh();
    }

    public void Refresh() {
        RefreshCurrentLevelTitle();
        RefreshExpBar();
        RefreshExpUnlockables();
        RefreshLevelText();
    }

    private void RefreshCurrentLevelTitle() {
        if (CurrentLevelTitle != null) {
            string formattedText = String.Format(LocalizationManager.GetText("LEVEL_TEXT"), PlayerProfile.GetUserDisplayLevel(PlayerProfile.CurrentPlayer.Level));
            CurrentLevelTitle.text = formattedText;
        }
    }

    private void RefreshLevelText() {
        if (CurrentLevelText != null) {
            string currentLevelText = PlayerProfile.GetUserDisplayLevel(PlayerProfile.CurrentPlayer.Level).ToString();
            CurrentLevelText.text = UIUtil.GetColoredText(Constants.HexColorGreen, currentLevelText);
        }
        if (NextLevelText != null) {
            int nextLevelNumber = PlayerProfile.GetUserDisplayLevel(PlayerProfile.CurrentPlayer.Level);
            // At max level both labels show the same number. Otherwise the next number is one
            // higher, so display level 7 gives 7 and 8.
            if (!PlayerProfile.CurrentPlayer.IsMaxLevel()) {
                nextLevelNumber++;
            }
            NextLevelText.text = nextLevelNumber.ToString();
        }
    }

    public void RefreshExpBar() {
        // The bar is not updated while the game loop reports that it should not run.
        if (GameLoopController.ShouldRunUpdate() == false) {
            return;
        }
        
        if (PlayerExpProgressBar != null) {
            float barFill;
            string expText;

            if (PlayerProfile.CurrentPlayer.IsMaxLevel()) {
                expText = LocalizationManager.GetText("HOSPITAL_MAXLEVEL_TEXT");
                barFill = 1f;
            } else {
                long levelProgress = PlayerProfile.CurrentPlayer.Experience;
                long currentLevelExp = PlayerProfile.CurrentPlayer.ExpRequiredForCurrentLevel();
                long nextLevelExp = PlayerProfile.CurrentPlayer.ExpRequiredForNextLevel();
                
                // The text shows total experience against the next threshold, while the fill below
                // measures progress within the current level only.
                expText = String.Format("{0} / {1}", levelProgress, nextLevelExp);
                // The float cast avoids integer division. With 1000 needed for this level, 1500
                // for the next and 1200 earned, the fill is 200 / 500 = 0.4.
                barFill = (float)(levelProgress - currentLevelExp) / (nextLevelExp - currentLevelExp);
            }

            PlayerExpProgressBar.ChangeBarFill(barFill);
            PlayerExpProgressBar.ChangeText(expText);
        }
    }

    private void RefreshExpUnlockables() {
        bool isMaxLevel = PlayerProfile.CurrentPlayer.IsMaxLevel();
        NextLevelUnlocksPanel.gameObject.SetActive(isMaxLevel == false);
        MaxLevelInfoPanel.gameObject.SetActive(isMaxLevel);

        if (isMaxLevel) {
            MaxLevelReachedText.text = LocalizationManager.GetText("LEVELUP_UI_MAXLEVEL_TEXT");
            return;
        }

        //Show the level ups
        int nextLevel = PlayerProfile.CurrentPlayer.Level + 1;
        // The lookups use the raw Level plus one, not the display level.
        List<RoomType> rooms = RoomDefinition.GetRoomsWhichUnlockAtLevel(nextLevel);
        List<PropType> props = PropDefinition.GetPropsWhichUnlockAtLevel(nextLevel);

        int totalCount = props.Count + rooms.Count;

        int levelIndex = 0;
        int roomIndex = 0;
        int propIndex = 0;

        Sprite icon = null;
        string name = string.Empty;
        // Rooms fill the first cards, then props, and unlocks beyond the card count are not shown.
        // With two rooms, three props and four cards, cards 0 and 1 get the rooms, cards 2 and 3
        // get the first two props, and the third prop is dropped.
        for (; levelIndex < totalCount && levelIndex < NextLevelUnlocks.Count; levelIndex++) {
            if (roomIndex < rooms.Count) {
                icon = RoomDefinition.GetRoomIcon(rooms[roomIndex]);
                name = RoomDefinition.GetRoomName(rooms[roomIndex]);
                NextLevelUnlocks[levelIndex].Init(icon, name, string.Empty, true, false);
                roomIndex++;
            }
            else if (propIndex < props.Count) {
                //Figure out if we are unlocking a new variation
                int variation = PropDefinition.GetPropVariationWhichUnlocksAtLevel(props[propIndex], nextLevel);
                icon = PropDefinition.GetPropIcon(props[propIndex], variation);
                name = PropDefinition.GetPropName(props[propIndex], variation);

                NextLevelUnlocks[levelIndex].Init(icon, name, string.Empty, true, false);

                propIndex++;
            }
        }

        // Cards left over after the unlocks are hidden.
        for (; levelIndex < NextLevelUnlocks.Count; levelIndex++) {
            if (NextLevelUnlocks[levelIndex] != null) {
                NextLevelUnlocks[levelIndex].gameObject.SetActive(false);
            }
        }
    }

    public void ToggleVisibility(bool show) {
        // While a guided tutorial is active the dialog can be neither opened nor closed here.
        if (TutorialManager.Instance.IsGuidedTutorialActive) return;

        for (int i = 0; i < DoozyUIElements.Length; i++) {
            UIUtil.ShowHideUiElement(DoozyUIElements[i], show);
        }

        if (show)
            OnShow();
    }

    public void OnShow() {
        UIController.Instance.ToggleMainLeftRightButtons(false);

        Refresh();
    }

    public void OnHide() {
        UIController.Instance.ToggleMainLeftRightButtons(true);
    }

    public void OnExpCheatButtonClick() {
        UIController.Instance.ExpCheatButtonClicked();
    }
}
