/*
 * Keeps at most one map pin selected and drives its open and closed look. Setting the static
 * SelectedItem closes the previous pin and opens the new one, or flips the same pin.
 * ToggleSelected swaps the animator controllers on the pin button and on its card. Opening a card
 * also scrolls the map toward the pin and raises the pin above its siblings. The open flag is
 * static on this base class, so every pin, subclasses included, shares it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CityMapPin : MonoBehaviour
{
    public RuntimeAnimatorController controllerScaleUp;
    public RuntimeAnimatorController controllerScaleDown;
    public RuntimeAnimatorController controllerCardOpen;
    public RuntimeAnimatorController controllerCardClose;
    public GameObject DisplayCard;
    public GameObject MapPatientPin;
    /// <summary>
    /// Open state of the selected pin. The setter reads it when the same pin is set again, so
    /// ToggleSelected must keep it current.
    /// </summary>
    protected static bool selectedOpened = false;
    private static CityMapPin selectedItem; // At any one time only one item (pin) can be selected

    public static CityMapPin SelectedItem
    {
        get
        {
            return selectedItem;
        }
        set
        {
            if (value == null)
            {
                if (selectedItem != null)
                {
                    selectedItem.ToggleSelected(false);
                }
                selectedItem = value;
            }
            else if (selectedItem == null)
            {
                selectedItem = value;
                selectedItem.ToggleSelected(true);
            }
            else if (selectedItem == value)
            {
                // Setting the already selected pin again flips it: an open card closes and a
                // closed one reopens.
                selectedItem.ToggleSelected(!selectedOpened);
            }
            else
            {
                selectedItem.ToggleSelected(false);

                selectedItem = value;
                selectedItem.ToggleSelected(true);
            }
        }
    }

    public virtual void OnMapPinClick()
    {
        SelectedItem = this;
        // Selecting a pin also clears the selected details panel, which collapses any expanded
        // player panel.
        CityPlayerDetailsPanel.SelectedDetailsPanel = null;
    }

    //map pin selected card position:
    protected void AutoScrollMapOnPin()
    {
        Vector2 pivot = this.gameObject.GetComponent<RectTransform>().anchoredPosition;
        Vector2 targetPos = new Vector2(targetX(pivot.x), targetY(pivot.y));
        UIController.Instance.CityUIController.ScrollMapToTargetPin(targetPos);
    }
    private void MoveToFront()
    {
        // In a UI hierarchy later siblings draw on top, so moving both the pin and its parent last
        // keeps the open card from being covered by other pins.
        this.transform.SetAsLastSibling();
        this.transform.parent.SetAsLastSibling();
    }
    /// <summary>
    /// Maps the pin's anchored x into 0..1 in two linear pieces that meet at 0.66 for x = 0,
    /// clamped outside -25..25. For example, x = -12.5 gives 0.33 and x = 12.5 gives 0.83.
    /// </summary>
    private float targetX(float input)
    {
        if (input < -25)
        {
            return 0f;
        }
        else if (input < 0)
        {
            return Mathf.Lerp(0f, .66f, (input + 25f) / 25f);
        }
        else if (input < 25)
        {
            return Mathf.Lerp(.66f, 1f, input / 25f);
        }
        else
        {
            return 1f;
        }
    }
    /// <summary>
    /// Same shape as targetX, with bounds -38 and 30 and a midpoint of 0.6. For example, y = -19
    /// gives 0.3 and y = 15 gives 0.8.
    /// </summary>
    private float targetY(float input)
    {
        if (input < -38)
        {
            return 0f;
        }
        else if (input < 0)
        {
            return Mathf.Lerp(0f, .6f, (input + 38f) / 38f);
        }
        else if (input < 30)
        {
            return Mathf.Lerp(.6f, 1f, input / 30f);
        }
        else
        {
            return 1f;
        }
    }
    protected void ToggleSelected(bool selected)
    {
        ToggleButton(selected);
        ToggleCard(selected);

        selectedOpened = selected;
    }
    private void ToggleButton(bool open)
    {
        Animator pinAnimator = MapPatientPin.GetComponent<Animator>();
        if (pinAnimator != null)
        {
            if (open)
            {
                pinAnimator.runtimeAnimatorController = controllerScaleUp;
            }
            else
            {
                pinAnimator.runtimeAnimatorController = controllerScaleDown;
            }
        }
    }
    private void ToggleCard(bool open)
    {
        Animator cardAnimator = DisplayCard.GetComponent<Animator>();
        // Scrolling and bringing to front happen only when the card has an Animator. Without one
        // nothing changes, though ToggleSelected still records the state.
        if (cardAnimator != null)
        {
            if (open)
            {
                cardAnimator.runtimeAnimatorController = controllerCardOpen;
                AutoScrollMapOnPin();
                MoveToFront();
            }
            else
            {
                cardAnimator.runtimeAnimatorController = controllerCardClose;
            }
        }
    }
}
