/*
 * One row of the hiring list, bound to a single candidate. Awake wires the row's Button to Select.
 * Init stores the candidate and fills whichever labels are assigned. Select shows the selection
 * frame and hands the candidate and this row to the hiring UI controller. Deselect only hides the
 * frame.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A candidate in the hiring list: portrait, name, attributes and hiring cost. Tapping it selects
/// the candidate and shows the details in the hiring panel.
/// </summary>
public class StaffHiringListItem : MonoBehaviour
{
    public Image Portrait;
    public TextMeshProUGUI NameText;
    public TextMeshProUGUI SkillText;
    public TextMeshProUGUI CharismaText;
    public TextMeshProUGUI StaminaText;
    public TextMeshProUGUI CostText;
    public GameObject SelectedFrame;

    private StaffContainer container;

    /// <summary>
    /// The listener is added once per object, so Init can rebind the row to other candidates
    /// without stacking click handlers.
    /// </summary>
    private void Awake()
    {
        Button button = GetComponent<Button>();
        if (button != null)
        {
            button.onClick.AddListener(Select);
        }
    }

    public void Init(StaffContainer staffContainer)
    {
        container = staffContainer;

        if (Portrait != null)
        {
            Portrait.sprite = container.GetPortrait();
        }

        SetText(NameText, container.GetName());
        SetText(SkillText, container.Skill.ToString());
        SetText(CharismaText, container.Charisma.ToString());
        SetText(StaminaText, container.Stamina.ToString());
        SetText(CostText, UIUtil.GetMoneyBasedColoredText(container.GetStaffCost(), container.GetStaffCurrency()));
    }

    public void Select()
    {
        // A tap before Init has no candidate and is ignored.
        if (container == null)
        {
            return;
        }

        ToggleSelected(true);
        // The row passes itself as well as the candidate, so the controller can reach this row
        // again.
        UIController.Instance.StaffHiringUIController.SelectStaff(container, this);
    }

    public void Deselect()
    {
        ToggleSelected(false);
    }

    private void ToggleSelected(bool selected)
    {
        if (SelectedFrame != null)
        {
            SelectedFrame.SetActive(selected);
        }
    }

    private static void SetText(TextMeshProUGUI label, string text)
    {
        if (label != null)
        {
            label.text = text;
        }
    }
}
