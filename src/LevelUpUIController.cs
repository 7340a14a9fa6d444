/*
 * Fills and shows the level-up popup for the player's current level. Refresh sets the texts.
 * RefreshUnlocks then writes room unlocks, and after them prop unlocks, into a fixed set of cards
 * found under UnlocksPanel. It hides the leftover cards and returns how many it filled, so the
 * unlocks title is hidden when nothing unlocks. ContinueButtonClicked hides the popup again.
 */
using System.Collections.Generic;
using DoozyUI;
using TMPro;
using UnityEngine;

/// <summary>
/// The popup shown when the player reaches a new level: the new level and the rooms and props the
/// level unlocks (a new kind, or one more room of a kind the player has).
/// </summary>
public class LevelUpUIController : MonoBehaviour
{
    public TextMeshProUGUI TitleText;
    public TextMeshProUGUI LevelText;
    public TextMeshProUGUI UnlocksTitleText;
    public GameObject UnlocksPanel;

    /// <summary>
    /// This is null until the first Refresh, which collects the cards once and reuses them
    /// afterwards.
    /// </summary>
    private List<SimpleItemDisplayCard> unlockCards;

    /// <summary>
    /// Shows the popup for the player's current level.
    /// </summary>
    public void Refresh()
    {
        int level = PlayerProfile.CurrentPlayer.Level;

        if (TitleText != null)
        {
            TitleText.text = LocalizationManager.GetText("LEVELUP_UI_TITLE_TEXT");
        }
        if (LevelText != null)
        {
            LevelText.text = PlayerProfile.GetUserDisplayLevel(level).ToString();
        }

        int shown = RefreshUnlocks(level);
        if (UnlocksTitleText != null)
        {
            UnlocksTitleText.text = LocalizationManager.GetText("LEVELUP_UI_UNLOCKS_TEXT");
            UnlocksTitleText.gameObject.SetActive(shown > 0);
        }

        ToggleVisibility(true);
    }

    private int RefreshUnlocks(int level)
    {
        if (unlockCards == null)
        {
            unlockCards = new List<SimpleItemDisplayCard>();
            if (UnlocksPanel != null)
            {
                // Passing true also collects cards that are inactive at that moment.
                unlockCards.AddRange(UnlocksPanel.GetComponentsInChildren<SimpleItemDisplayCard>(true));
            }
        }

        int index = 0;

        List<RoomType> rooms = RoomDefinition.GetRoomsWhichUnlockAtLevel(level);
        // Rooms fill the cards first and props take whatever is left, with one index running
        // across both loops. With 3 rooms, 2 props and 4 cards, rooms take cards 0–2, the first
        // prop takes card 3, and the second prop is not shown.
        for (int i = 0; i < rooms.Count && index < unlockCards.Count; i++, index++)
        {
            // A room whose unlock level equals this level is a new kind. A room listed here with
            // an earlier unlock level is one more room of a kind unlocked before.
            bool isNew = RoomDefinition.GetRoomUnlockLevel(rooms[i]) == level;
            unlockCards[index].Init(RoomDefinition.GetRoomIcon(rooms[i]), RoomDefinition.GetRoomName(rooms[i]),
                RoomDefinition.GetRoomShortName(rooms[i]), isNew, !isNew);
        }

        List<PropType> props = PropDefinition.GetPropsWhichUnlockAtLevel(level);
        for (int i = 0; props != null && i < props.Count && index < unlockCards.Count; i++, index++)
        {
            // The icon and name come from the variation that this level unlocks, not from the prop
            // kind alone.
            int variation = PropDefinition.GetPropVariationWhichUnlocksAtLevel(props[i], level);
            string name = PropDefinition.GetPropName(props[i], variation);
            unlockCards[index].Init(PropDefinition.GetPropIcon(props[i], variation), name, name, true, false);
        }

        // This counts the filled cards; Refresh hides the unlocks title when it is 0.
        int shown = index;
        for (; index < unlockCards.Count; index++)
        {
            unlockCards[index].gameObject.SetActive(false);
        }
        return shown;
    }

    public void ContinueButtonClicked()
    {
        ToggleVisibility(false);
    }

    public void ToggleVisibility(bool show)
    {
        UIUtil.ShowHideUiElement(GetComponent<UIElement>(), show, false);
    }
}
