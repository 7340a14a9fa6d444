/*
 * Shows one hiring candidate's details and forwards the hire tap to a single stored action. Open
 * fills every label that is assigned and shows Content; a null candidate closes the panel instead.
 * Close forgets the candidate, so the hire button does nothing until Open is called again.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Details of the candidate selected in the hiring list, with the hire button: tapping it passes the
/// candidate to the action the hiring panel added.
/// </summary>
public class StaffHireSelectionPanel : MonoBehaviour
{
    public GameObject Content;
    public Image Portrait;
    public TextMeshProUGUI NameText;
    public TextMeshProUGUI TypeText;
    public TextMeshProUGUI SkillText;
    public TextMeshProUGUI CharismaText;
    public TextMeshProUGUI StaminaText;
    public TextMeshProUGUI CostText;

    private StaffContainer container;
    /// <summary>
    /// Only one action is kept; a later AddOnClickAction replaces the earlier one.
    /// </summary>
    private Action<StaffContainer> onHireAction;

    public void AddOnClickAction(Action<StaffContainer> action)
    {
        onHireAction = action;
    }

    public void Open(StaffContainer staffContainer)
    {
        container = staffContainer;
        // Opening with nothing selected hides the details rather than showing stale text.
        if (container == null)
        {
            Close();
            return;
        }

        if (Portrait != null)
        {
            Portrait.sprite = container.GetPortrait();
        }

        SetText(NameText, container.GetName());
        SetText(TypeText, PersonManager.GetPersonTypeLocalizedString(container.PersonType));
        SetText(SkillText, container.Skill.ToString());
        SetText(CharismaText, container.Charisma.ToString());
        SetText(StaminaText, container.Stamina.ToString());
        // GetStaffCost is 50 plus 25 per attribute point, e.g. skill 3, charisma 2, stamina 4
        // gives 50 + 25 × 9 = 275.
        SetText(CostText, UIUtil.GetMoneyBasedColoredText(container.GetStaffCost(), container.GetStaffCurrency()));

        ToggleContent(true);
    }

    public void Close()
    {
        container = null;
        ToggleContent(false);
    }

    public void HireButtonClicked()
    {
        // Tapping with no candidate or no action set does nothing.
        if (container != null && onHireAction != null)
        {
            onHireAction(container);
        }
    }

    private void ToggleContent(bool show)
    {
        if (Content != null)
        {
            Content.SetActive(show);
        }
    }

    /// <summary>
    /// Any label left unassigned is skipped.
    /// </summary>
    private static void SetText(TextMeshProUGUI label, string text)
    {
        if (label != null)
        {
            label.text = text;
        }
    }
}
