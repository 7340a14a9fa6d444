/*
 * Runs the gift box screen. Clicking a box type that has at least one box in stock hides the
 * ticket list, asks GiftManager for that box's rewards and shows them on a fixed pool of reward
 * cards with a bounce animation. Confirming opens each card's package, reports the rewards to
 * GiftManager and switches back to the ticket list. CurrentGiftBox is the shared state:
 * GiftBoxClicked sets it, and opening and confirming read it, so a box must be clicked before
 * either of those runs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;
using DG.Tweening;

public class GiftBoxUIController : UISingleton<GiftBoxUIController>
{
    #region EDITOR
    public DoozyUI.UIElement GiftUIBlackMask;
    public DoozyUI.UIElement TicketsDisplayPanel;
    public DoozyUI.UIElement GiftRewardsPanel;
    public Button       ConfirmRewardButton;                   // The button to press to confirm the rewards
    /// <summary>
    /// Fixed pool of cards. Rewards beyond its count are not shown, and cards beyond the reward
    /// count are hidden.
    /// </summary>
    public List<GiftRewardDisplayItem> RewardItems;            // The reward cards that display the chances & such

    /// <summary>
    /// Set only by GiftBoxClicked. OpenGiftBoxClicked and ConfirmRewardsButtonClicked both read it.
    /// </summary>
    public GiftBoxType          CurrentGiftBox;                    // The current gift box clicked & open
    public GiftBoxListItem      RedTicketsItem;
    public GiftBoxListItem      GreenTicketsItem;
    public GiftBoxListItem      WhiteTicketsItem;

    #endregion
    #region METHODS

    public void RefreshTicketItems()
    {
        RedTicketsItem.Refresh();
        GreenTicketsItem.Refresh();
        WhiteTicketsItem.Refresh();
    }

    public void GiftBoxClicked(GiftBoxType ticket)
    {
        // A box type with a count of zero or less is ignored, and CurrentGiftBox keeps its
        // previous value.
        if (GiftManager.Instance.GetGiftBoxCount(ticket) <= 0)
        {
            return;
        }

        CurrentGiftBox = ticket;
        ToggleTicketsPanel(false);
        OpenGiftBoxClicked();
    }
    public void OpenGiftBoxClicked()
    {
        ToggleRewardsPanel(true);

        // If the result is null, AnimateGiftRewardCards only hides the confirm button and leaves
        // the cards as they were.
        List<RewardItemWithQuality> rewards = GiftManager.Instance.GetGiftBoxRewards(CurrentGiftBox);

        AnimateGiftRewardCards(rewards);

        ToggleRewardsPanel(true);

        AudioManager.Instance.PlaySoundFX(AudioManager.SoundFXType.PatientHealed);
    }

    public void ConfirmRewardsButtonClicked()
    {
        for (int i = 0; i < RewardItems.Count; i++)
        {
            GiftRewardDisplayItem itemDisplay = RewardItems[i];
            // Cards with no package are skipped. Clearing Package after opening stops a second
            // confirm from opening the same package again.
            if (itemDisplay != null && itemDisplay.Package != null)
            { 
                itemDisplay.Package.OpenPackage();
                itemDisplay.Package = null;
            }
        }

        GiftManager.Instance.GiftBoxRewardsReceived(CurrentGiftBox);

        ToggleRewardsPanel(false);
        ToggleTicketsPanel(true);

        // This runs after the panels have switched, so the warehouse view opens over the ticket
        // list.
        if (Warehouse.PlayerWarehouse.ShouldShowOverflowDialog())
        {
            WarehouseUIController.Instance.ToggleVisibility(true);
        }
    }

    public void ToggleTicketsPanel(bool show)
    {
        // Showing the list also refreshes the three ticket items, so counts reflect boxes just
        // used.
        UIUtil.ShowHideUiElement(TicketsDisplayPanel, show, false);
        if (show)
        { 
            RefreshTicketItems();
        }
    }
    public void ToggleRewardsPanel(bool show)
    {
        UIUtil.ShowHideUiElement(GiftRewardsPanel, show, false);
    }

    private void AnimateGiftRewardCards(List<RewardItemWithQuality> rewards)
    {
        // Hidden first so the player cannot confirm until the last card has appeared.
        ConfirmRewardButton.gameObject.SetActive(false);

        if (rewards == null)
        {
            return;
        }
        // Both counts bound the loop. For example, 5 rewards and 3 cards shows only the first 3
        // rewards.
        for (int i = 0; i < rewards.Count && i < RewardItems.Count; i++)
        {
            GiftRewardDisplayItem item = RewardItems[i];
            item.Init(rewards[i]);

            // Bounce in
            DOTweenAnimation doTween = item.GetComponent<DOTweenAnimation>();
            if (doTween != null)
            {
                UIUtil.StartStopDoTweenAnim(doTween, true);
            }

            item.gameObject.SetActive(true);

            if (doTween == null)
            {
                // No animation to wait for: the last card shows the confirm button at once.
                if (i == rewards.Count-1)
                {
                    ConfirmRewardButton.gameObject.SetActive(true);
                }
            }
            else if (i == rewards.Count-1)
            {
                doTween.onComplete.AddListener(() =>
                {
                    ConfirmRewardButton.gameObject.SetActive(true);
                });
            }
            else
            {
                // Earlier cards lose their completion listeners, so a card that was last in a
                // previous opening no longer reveals the button early.
                doTween.onComplete.RemoveAllListeners();
            }
        }

        // With 2 rewards and 4 cards, cards 2 and 3 are hidden.
        for (int i = rewards.Count; i < RewardItems.Count; i++)
        {
            GiftRewardDisplayItem item = RewardItems[i];
            item.gameObject.SetActive(false);
        }
    }



    public void ToggleRewardItems(bool show)
    {
        for (int i = 0; i < RewardItems.Count; i++)
        {
            RewardItems[i].gameObject.SetActive(show);
        }
    }

    public void ToggleVisibility(bool show)
    {
        ToggleTicketsPanel(show);
        ToggleRewardsPanel(false);

        // The main left/right buttons are shown only while this screen is hidden.
        UIController.Instance.ToggleMainLeftRightButtons(!show);

        UIUtil.ShowHideUiElement(GiftUIBlackMask, show, false);

    }

    #endregion
}
