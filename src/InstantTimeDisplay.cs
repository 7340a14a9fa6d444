/*
 * A pooled world-space widget that shows the progress of an IInstantTimeAction. It normally shows
 * a small bar; a tap expands it to a large bar with a time label, a premium cost label and an
 * instant button. The large view stays open for a fixed window after each tap. FixedUpdate drives
 * the widget on every fixed tick: it hides the slot when there is no action, decides whether the
 * slot should be visible, refreshes the bars from the action, counts the window down and collapses
 * back to the small bar when the window expires. Init must run before the widget can show
 * anything.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class InstantTimeDisplay : MonoPoolObject, IInstantTimeDisplay
{
    /// <summary>
    /// Seconds that the large display stays open after a tap; FixedUpdate counts displayToggleTimer
    /// down from this value.
    /// </summary>
    const float DISPLAY_TOGGLE_DURATION = 4;
    #region Declarations
    public LoaderBarWithIcon LargeDisplayBar;
    public TextMeshProUGUI InstantCostLabel;
    Button largeInstantbutton;
    public LoaderBarWithIcon SmallDisplayBar;
    Button smallDisplayBarButton;
    public GameObject SlotObject;

    IInstantTimeAction instantActionObject;
    float displayToggleTimer = 0;
    #endregion

    /// <summary>
    /// The large display counts as shown while the timer is positive, so RefreshDisplay updates the
    /// large-display widgets only during that window. After the timer passes zero it keeps going
    /// negative and this check stays false.
    /// </summary>
    bool largeDisplayShown { get { return displayToggleTimer > 0; } }

    #region Buttons
    /// <summary>
    /// Runs the instant action when one is set, then restarts the timer so the large display stays
    /// open for another full window.
    /// </summary>
    public void LargeDisplayButtonClicked()
    {
        if (instantActionObject != null)
        {
            instantActionObject.ExecuteInstantAction();
        }
        ResetDisplayToggleTimer();
    }

    /// <summary>
    /// The timer is reset before Refresh so that largeDisplayShown is already true. The large bar
    /// and cost label then get fresh values before they are made visible.
    /// </summary>
    public void SmallDisplayButtonClicked()
    {
        ResetDisplayToggleTimer();
        Refresh();
        ToggleDisplay(true);
    }
    #endregion

    /// <summary>
    /// A null action is accepted; FixedUpdate then keeps the slot hidden.
    /// </summary>
    public void Init(IInstantTimeAction actionObject)
    {
        instantActionObject = actionObject;
        if (instantActionObject != null)
        {
            var icon = actionObject.GetDisplayIcon();
            SetDisplayIcon(icon);
        }
    }

    public void Delete()
    {
        ReturnToPool();
    }

    #region Update
    public void FixedUpdate()
    {
        // Without an action there is nothing to query, so the slot is hidden before any call on
        // instantActionObject.
        if (instantActionObject == null)
        {
            ToggleActive(false);
            return;
        }

        bool active = ShouldDisplaySlot();
        if (active)
        {
            Refresh();
        }

        // Inside FixedUpdate, Time.deltaTime returns the fixed step, so the display window is
        // measured in fixed-step time.
        displayToggleTimer -= Time.deltaTime;
        if (displayToggleTimer <= 0)
        {
            ToggleDisplay(false);
        }

        // This runs last so the slot's visibility reflects this tick's checks, even after the
        // collapse above.
        ToggleActive(active);
    }
    #endregion

    #region Display State
    /// <summary>
    /// Change data to be displayed in the bars
    /// </summary>
    void Refresh()
    {
        int cost = instantActionObject.GetInstantActionCost();
        Color displayFillColor;
        // A zero or negative cost tints the bar green; any positive cost tints it white.
        if (cost <= 0)
        {
            displayFillColor = Color.green;
        }
        else
        {
            displayFillColor = Color.white;
        }

        var timeRemaining = instantActionObject.GetRemainingTime();
        var totalTime = instantActionObject.GetTotalTime();

        RefreshDisplay(timeRemaining, totalTime, cost, displayFillColor);
    }

    /// <summary>
    /// Change the display with which to show time
    /// </summary>
    void RefreshDisplay(float remainingTime, float totalTime, int instantCost, Color fillColor)
    {
        if (GameStateManager.IsVisitingHospital)
        {
            ToggleActive(false);
            return;
        }

        // The fill rises as time runs out: 30 s left of 120 gives 1 - 0.25 = 0.75.
        float barFill = 1 - (remainingTime / totalTime);
        bool hasInstantCost = instantActionObject.CanBeInstant();

        #region Large Display
        if (InstantCostLabel != null && largeDisplayShown)
        {
            var displayText = StringUtil.GetPremiumCostString(instantCost, true);
            // The label is green when the player can pay the cost in premium currency and red
            // otherwise.
            string hex = PlayerProfile.CurrentPlayer.CanPay(instantCost, Currency.Premium) ?
                         Constants.HexColorGreen : Constants.HexColorRed;
            InstantCostLabel.text = UIUtil.GetColoredText(hex, displayText);
            InstantCostLabel.gameObject.SetActive(hasInstantCost);
        }

        if (LargeDisplayBar != null && largeDisplayShown)
        {
            LargeDisplayBar.ChangeBarFill(barFill);
            LargeDisplayBar.ChangeBarFillColor(fillColor);

            var barText = StringUtil.GetTimeString(remainingTime);
            LargeDisplayBar.ChangeText(barText.ToString());
        }

        if (largeInstantbutton != null && largeDisplayShown && hasInstantCost)
        {
            largeInstantbutton.interactable = PlayerProfile.CurrentPlayer.CanPay(instantCost, Currency.Premium) &&
                                            instantActionObject.CanBeInstant();
        }
        #endregion

        #region Small Display
        // The small bar is updated on every refresh, whether or not the large display is open, so
        // it is already current when the large one collapses.
        if (SmallDisplayBar != null)
        {
            SmallDisplayBar.ChangeBarFill(barFill);
            SmallDisplayBar.ChangeBarFillColor(fillColor);
        }
        #endregion
    }

    /// <summary>
    /// The slot shows only when time is not being simulated, no hospital visit is in progress, no
    /// UI display mode is set, and the action itself asks for UI.
    /// </summary>
    bool ShouldDisplaySlot()
    {
        bool ret = !GameStateManager.IsSimulatingTime &&
               !GameStateManager.IsVisitingHospital &&
               UIStateManager.DisplayMode == UIDisplayMode.None &&
               instantActionObject.ShouldDisplayUI();
        return ret;
    }
    #endregion

    #region Helper Methods
    /// <summary>
    /// Shows exactly one of the two bars. The activeSelf checks skip SetActive when nothing would
    /// change.
    /// </summary>
    void ToggleDisplay(bool large)
    {
        if (LargeDisplayBar != null && LargeDisplayBar.gameObject.activeSelf != large)
        {
            LargeDisplayBar.gameObject.SetActive(large);
        }

        if (SmallDisplayBar != null && SmallDisplayBar.gameObject.activeSelf != !large)
        {
            SmallDisplayBar.gameObject.SetActive(!large);
        }
    }

    void ResetDisplayToggleTimer()
    {
        displayToggleTimer = DISPLAY_TOGGLE_DURATION;
    }

    /// <summary>
    /// Hiding the slot also collapses it to the small bar, so a slot that reappears starts in its
    /// compact form.
    /// </summary>
    public void ToggleActive(bool active)
    {
        SlotObject.SetActive(active);
        if (!active)
        {
            ToggleDisplay(false);
        }
    }
    #endregion

    public void SetDisplayIcon(Sprite icon)
    {
        if (LargeDisplayBar != null)
        {
            LargeDisplayBar.ChangeIcon(icon);
        }

        if (SmallDisplayBar != null)
        {
            SmallDisplayBar.ChangeIcon(icon);
        }
    }
}
