/*
 * Refresh fills the level-up popup and shows it. The title and gift texts are fixed localized
 * strings, with the gift always named as a basic box, and the level name is shown in light green.
 * RefreshExpectations fills the PatientNeedCard children under ExpectationsParent in order, using
 * only those expectations that the need's manager reports as expected. It deactivates the leftover
 * cards, and its count decides whether the expectations heading is visible.
 */
using System.Collections.Generic;
using DoozyUI;
using TMPro;
using UnityEngine;

/// <summary>
/// The popup shown when the hospital reaches a new reputation level: the level's name, the
/// patient needs whose expected quality rose with it, and the gift box the level up brings.
/// </summary>
public class ReputationLevelUpUIController : MonoBehaviour
{
    public TextMeshProUGUI TitleText;
    public TextMeshProUGUI LevelNameText;
    public TextMeshProUGUI ExpectationsTitleText;
    public GameObject ExpectationsParent;
    public TextMeshProUGUI GiftBoxText;

    /// <summary>
    /// The cards are collected once on first use, inactive children included, and reused by later
    /// popups. Cards added under the parent afterwards are not picked up.
    /// </summary>
    private List<PatientNeedCard> expectationCards;

    public void Refresh(PlayerReputationLevel level, Dictionary<PatientNeedType, int> newExpectations)
    {
        if (level == null)
        {
            return;
        }

        if (TitleText != null)
        {
            TitleText.text = LocalizationManager.GetText("UI_PLAYERREP_LEVELUP_TITLE_TEXT");
        }
        if (LevelNameText != null)
        {
            LevelNameText.text = UIUtil.GetColoredText(Constants.HexColorLightGreen, level.Name);
        }
        if (GiftBoxText != null)
        {
            GiftBoxText.text = string.Format(LocalizationManager.GetText("UI_PLAYERREP_LEVELUP_GIFT_TEXT"), GiftManager.GetGiftBoxName(GiftBoxType.Basic));
        }

        int shown = RefreshExpectations(newExpectations);
        if (ExpectationsTitleText != null)
        {
            ExpectationsTitleText.text = LocalizationManager.GetText("UI_PLAYERREP_LEVELUP_EXPECTATIONS_TEXT");
            ExpectationsTitleText.gameObject.SetActive(shown > 0);
        }

        ToggleVisibility(true);
    }

    private int RefreshExpectations(Dictionary<PatientNeedType, int> newExpectations)
    {
        if (expectationCards == null)
        {
            expectationCards = new List<PatientNeedCard>();
            if (ExpectationsParent != null)
            {
                expectationCards.AddRange(ExpectationsParent.GetComponentsInChildren<PatientNeedCard>(true));
            }
        }

        int index = 0;
        if (newExpectations != null)
        {
            foreach (KeyValuePair<PatientNeedType, int> expectation in newExpectations)
            {
                // When there are more expectations than cards, the extras are dropped: five
                // expected needs with four cards show four.
                if (index >= expectationCards.Count)
                {
                    break;
                }
                // A skipped entry uses no card, so with A not expected and B expected, B fills the
                // first card.
                if (!PatientNeedManager.GetNeedManagerForNeed(expectation.Key).IsNeedExpected(expectation.Value))
                {
                    continue;
                }
                expectationCards[index].Init(expectation.Key, expectation.Value);
                index++;
            }
        }

        int shown = index;
        // Hiding continues from where filling stopped, so cards left unused this time are hidden
        // even if an earlier popup showed them.
        for (; index < expectationCards.Count; index++)
        {
            expectationCards[index].gameObject.SetActive(false);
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
