/*
 * Shows small bonus buttons on the prop shop popup, and a shared text bubble that explains the
 * bonus. A button appears only when the prop reduces health loss or happiness loss while walking.
 * Refresh reads both walk modifiers for the chosen prop and variation, shows a button only for a
 * modifier above zero, and hides the bubble. A button click fills the bubble with the matching
 * localized text, shows it, and slides it horizontally above that button. Each show starts a
 * 2.25-second hide coroutine and cancels any earlier one. Disabling the component hides the bubble
 * at once.
 */
using TMPro;
using UnityEngine;

public class PropEffectsPanel : MonoBehaviour
{
    // This class handles the display and toggling of the effect bubbles on the prop shop popup

    [SerializeField]
    TextMeshProUGUI effectsBubbleText;
    [SerializeField]
    GameObject effectsPopupBubble;
    [SerializeField]
    GameObject healthLossBonusButton;
    [SerializeField]
    GameObject happinessLossBonusButton;

    /// <summary>
    /// Handle of the pending auto-hide, kept so that a second click can cancel the first timer
    /// instead of letting it hide the new bubble early.
    /// </summary>
    Coroutine bubbleHideCoroutine;

    public void Refresh(PropType propType, int modelVariation)
    {
        // Get values and update states
        int healthModifier    = PropDefinition.GetPropHealthLossWalkModifier(propType, modelVariation);
        int happinessModifier = PropDefinition.GetPropHappinessWalkModifier(propType, modelVariation);

        ToggleHealthLossBonus(healthModifier > 0);
        ToggleHappinessLossBonus(happinessModifier > 0);
        ToggleEffectBubble(false);
    }

    void ToggleHealthLossBonus(bool showButton)
    {
        if (healthLossBonusButton != null)
        {
            healthLossBonusButton.SetActive(showButton);
        }
    }

    void ToggleHappinessLossBonus(bool showButton)
    {
        if (happinessLossBonusButton != null)
        {
            happinessLossBonusButton.SetActive(showButton);
        }
    }

    public void HealthLossButtonClicked()
    {
        UpdateEffectBubbleText(LocalizationManager.GetText("PROP_EFFECT_REDUCESHEALTHLOSS_TEXT"));
        ToggleEffectBubble(true);
        MoveEffectsBubble(healthLossBonusButton);
    }

    public void HappinessLossButtonClicked()
    {
        UpdateEffectBubbleText(LocalizationManager.GetText("PROP_EFFECT_REDUCESHAPPINESSLOSS_TEXT"));
        ToggleEffectBubble(true);
        MoveEffectsBubble(happinessLossBonusButton);
    }

    void UpdateEffectBubbleText(string text)
    {
        if (effectsBubbleText != null)
        {
            effectsBubbleText.text = text;
        }
    }

    void ToggleEffectBubble(bool show)
    {
        if (effectsPopupBubble != null)
        {
            effectsPopupBubble.SetActive(show);
        }

        // Restarting the timer here means that clicking the other button 2 seconds after the first
        // still gives the bubble its full 2.25 seconds.
        if (show == true)
        {
            // When showing the bubble, always reset on-going bubble hides
            if (bubbleHideCoroutine != null)
            {
                StopCoroutine(bubbleHideCoroutine);
            }
            bubbleHideCoroutine = StartCoroutine(HideEffectBubble(2.25f));
        }
        else
        {
            // The hide path stops any pending timer and clears the handle; when reached from
            // HideEffectBubble, that coroutine is already at its end.
            if (bubbleHideCoroutine != null)
            {
                StopCoroutine(bubbleHideCoroutine);
            }
            bubbleHideCoroutine = null;
        }
    }

    System.Collections.IEnumerator HideEffectBubble(float delay)
    {
        yield return new WaitForSeconds(delay);
        ToggleEffectBubble(false);
        yield break;
    }

    void MoveEffectsBubble(GameObject target)
    {
        if (target == null || effectsPopupBubble.gameObject == null)
        {
            return;
        }

        RectTransform buttonRect = target.GetComponent<RectTransform>();
        RectTransform bubbleRect = effectsPopupBubble.GetComponent<RectTransform>();

        if (buttonRect == null || bubbleRect == null)
        {
            return;
        }

        // Only x is taken from the button; the bubble keeps its own y so it stays on its row above
        // the buttons.
        Vector2 newPosition = new Vector2(buttonRect.anchoredPosition.x, bubbleRect.anchoredPosition.y); 
        bubbleRect.anchoredPosition = newPosition;
    }

    void OnDisable()
    {
        // Coroutines stop when the object is disabled, so the bubble is hidden here rather than
        // left showing with no timer to close it.
        ToggleEffectBubble(false);
    }
}
