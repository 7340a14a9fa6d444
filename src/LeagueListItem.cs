/*
 * Fills one row of the league list: medal images chosen by the row's position, the league name,
 * and the bonuses that league grants. A row is also flagged as the player's current league when
 * its position matches the current league index. Each bonus is shown only when it is above zero,
 * so a league without that bonus hides its text.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LeagueListItem : EnhancedUI.EnhancedScroller.EnhancedScrollerCellView
{
    [SerializeField]
    private Image LeagueSprite;
    [SerializeField]
    private Image BackgroundLeagueSprite;
    [SerializeField]
    private TextMeshProUGUI LeagueName;
    [SerializeField]
    private TextMeshProUGUI GiftBoxBonusText;
    [SerializeField]
    private Image GiftBoxBonusImage;
    [SerializeField]
    private TextMeshProUGUI IncomeBonusText;
    [SerializeField]
    private TextMeshProUGUI ProductionBonusText;
    [SerializeField]
    private GameObject PlayerCurrentLeagueTitlePanel;

    /// <summary>
    /// A null league leaves the row exactly as it was.
    /// </summary>
    public void Refresh(LeagueContainer league, int listIndex)
    {
        if (league == null)
        {
            return;
        }

        RefreshLeagueSprite(listIndex);
        RefreshLeagueName(league);
        RefreshLeagueBonuses(league);
        RefreshYourLeaguePanel(listIndex);
    }

    /// <summary>
    /// Both images get the same medal, chosen by list position, so the list order must follow
    /// league order.
    /// </summary>
    private void RefreshLeagueSprite(int listIndex)
    {
        if (LeagueSprite != null)
        {
            LeagueSprite.sprite = ResourcesManager.Instance.GetLeagueMedal(listIndex);
        }
        if (BackgroundLeagueSprite != null)
        {
            BackgroundLeagueSprite.sprite = ResourcesManager.Instance.GetLeagueMedal(listIndex);
        }
    }

    private void RefreshLeagueName(LeagueContainer league)
    {
        if (LeagueName != null)
        {
            LeagueName.text = league.Name;
        }
    }

    private void RefreshLeagueBonuses(LeagueContainer league)
    {
        if (IncomeBonusText != null)
        {
            float income = league.LeagueBonuses.IncomeBonus;
            if (income > 0f)
            {
                // The format multiplies by 100, so an income bonus of 0.15 shows as "+15%".
                string bonusText = string.Format("+{0:0%}", income);
                IncomeBonusText.text = bonusText;
            }
            // The text's parent object is toggled, so any icon grouped with the text hides with
            // it. The text itself is only rewritten when the bonus is positive.
            IncomeBonusText.transform.parent.gameObject.SetActive(income > 0f);
        }

        if (GiftBoxBonusText != null && GiftBoxBonusImage != null)
        {
            float giftBox = league.LeagueBonuses.GiftBoxBonus;
            if (giftBox > 0f)
            {
                var binText = LocalizationManager.GetText("UI_LEAGUES_BONUS_EXTRA_GIFT_BOX_COINS_TEXT");
                // The localized text is a format string whose first slot takes the bonus as a
                // whole percent; for example 0.2 fills in as twenty percent.
                var finalText = string.Format(binText, giftBox.ToString("P0"));
                GiftBoxBonusText.text = finalText;
            }
            GiftBoxBonusText.gameObject.SetActive(giftBox > 0f);
            GiftBoxBonusImage.gameObject.SetActive(giftBox > 0f);
        }

        if (ProductionBonusText != null)
        {
            float prodTime = league.LeagueBonuses.ProductionTimeBonus;
            if (prodTime > 0f)
            {
                string bonusText = string.Format("+{0:0%}", prodTime);
                ProductionBonusText.text = bonusText;
            }
            ProductionBonusText.transform.parent.gameObject.SetActive(prodTime > 0f);
        }
    }

    /// <summary>
    /// The comparison relies on the list position matching LeagueManager's league index.
    /// </summary>
    private void RefreshYourLeaguePanel(int listIndex)
    {
        if (PlayerCurrentLeagueTitlePanel != null)
        {
            PlayerCurrentLeagueTitlePanel.SetActive(listIndex == LeagueManager.Instance.CurrentLeagueIndex);
        }
    }
}
