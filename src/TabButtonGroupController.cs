/*
 * Keeps one child tab button selected at a time. Start collects the TabButton children, wires each
 * click to TabButtonClicked with its index, and applies the default selection, which OnEnable
 * repeats whenever the object is enabled again. Clicking a different tab deselects the old one and
 * selects the new one. If enabled, the selected tab then moves to the end of the sibling order so
 * it draws on top.
 */
using UnityEngine;

public class TabButtonGroupController : MonoBehaviour
{
    private TabButton[] TabButtons;

    public Sprite TabSelectedSprite;
    public Sprite TabDeselectedSprite;
    private int currentTabButtonIndex;

    [SerializeField]
    private int DefaultSelectedTab;

    [SerializeField]
    private bool PositionSelectedTabOnTop;

    private void Start()
    {
        // Buttons are gathered only once, here. Unity calls OnEnable before Start, so that first
        // OnEnable sees a null array and does nothing.
        TabButtons = GetComponentsInChildren<TabButton>();

        for (int i = 0; i < TabButtons.Length; i++)
        {
            TabButton btn = TabButtons[i];
            if (btn == null)
            {
                continue;
            }

            // A per-iteration copy is captured so each delegate keeps its own index instead of
            // sharing the loop variable.
            int index = i;

            btn.AddOnClickAction(delegate { TabButtonClicked(index); });
        }

        // Calling OnEnable directly applies the default tab on the first run, when the earlier
        // OnEnable found no buttons.
        OnEnable();
    }

    private void OnEnable()
    {
        // An out-of-range DefaultSelectedTab leaves the current selection unchanged.
        if (TabButtons != null && !TabButtons.IsEmpty() && DefaultSelectedTab >= 0 && DefaultSelectedTab < TabButtons.Length)
        {
            SelectDefaultButton();
        }
    }

    public void Refresh()
    {
        if (TabButtons == null)
        {
            return;
        }

        for (int i = 0; i < TabButtons.Length; i++)
        {
            TabButtons[i].Refresh();
        }
    }

    public void TabButtonClicked(int index)
    {
        if (index < 0 || index >= TabButtons.Length)
        {
            return;
        }

        // If we are already on this page. Do nothing
        if (currentTabButtonIndex == index)
        {
            return;
        }

        if (currentTabButtonIndex >= 0 && currentTabButtonIndex < TabButtons.Length)
        {
            TabButtons[currentTabButtonIndex].Deselect();
        }

        currentTabButtonIndex = index;

        if (currentTabButtonIndex >= 0 && currentTabButtonIndex < TabButtons.Length)
        {
            TabButtons[currentTabButtonIndex].Select();
        }

        ReorderButtons();
    }

    private void SelectDefaultButton()
    {
        for (int i = 0; i < TabButtons.Length; i++)
        {
            TabButtons[i].Deselect();
        }

        TabButtons[DefaultSelectedTab].Select();
        currentTabButtonIndex = DefaultSelectedTab;
    }

    private void ReorderButtons()
    {
        if (!PositionSelectedTabOnTop)
        {
            return;
        }

        for (int i = 0; i < TabButtons.Length; i++)
        {
            if (TabButtons[i] == null)
            {
                continue;
            }

            // Each child first goes back to its collected position, and then the selected one is
            // moved last; with three tabs and index 0 selected, the order becomes 1, 2, 0.
            TabButtons[i].transform.SetSiblingIndex(i);
        }

        TabButtons[currentTabButtonIndex].transform.SetAsLastSibling();
    }

    public void ToggleTabButton(int index, bool show)
    {
        if (index < 0 || index >= TabButtons.Length)
        {
            return;
        }

        // Hiding a tab only deactivates its GameObject; the selection and currentTabButtonIndex
        // stay as they are.
        TabButtons[index].gameObject.SetActive(show);
    }
}
