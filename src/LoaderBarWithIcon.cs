/*
 * Extends the loader bar with an icon and a glow image, whose DOTweenAnimation components are
 * looked up once in Awake. Icon animations run through one tracked coroutine, so starting again
 * cancels a pending delayed start. Stopping also hides the glow. Both calls are skipped in testing
 * mode.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class LoaderBarWithIcon : LoaderBar
{
    public Image BarIconGlow;
    public Image BarIcon;
    DOTweenAnimation iconAnim;
    DOTweenAnimation glowAnim;
    Coroutine iconAnimCoroutine;

    private void Awake()
    {
        if (iconAnim == null && BarIcon != null)
        {
            iconAnim = BarIcon.GetComponent<DOTweenAnimation>();
        }

        if (glowAnim == null && BarIconGlow != null)
        {
            glowAnim = BarIconGlow.GetComponent<DOTweenAnimation>();
        }
    }

    public void ChangeIcon(Sprite newIcon)
    {
        // A null sprite leaves the current icon unchanged.
        if (BarIcon != null && newIcon != null)
        {
            BarIcon.sprite = newIcon;
        }
    }

    /// <summary>
    /// A delay of zero or less, including the default -1, starts the tweens at once. The glow
    /// object is switched on before its tween starts.
    /// </summary>
    public void StartIconAnimation(float delay = -1)
    {
        if (HossimSettings.IsTesting)
        {
            return;
        }

        if (iconAnimCoroutine != null)
        {
            StopCoroutine(iconAnimCoroutine);
        }
        iconAnimCoroutine = StartCoroutine(PlayDelayedIconAnim(delay));
    }

    IEnumerator PlayDelayedIconAnim(float delay)
    {
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }

        if (BarIcon != null)
        {
            UIUtil.StartStopDoTweenAnim(iconAnim, true);
        }

        if (BarIconGlow != null)
        {
            BarIconGlow.gameObject.SetActive(true);
            UIUtil.StartStopDoTweenAnim(glowAnim, true);
        }
    }

    /// <summary>
    /// Also cancels a start that is still waiting on its delay.
    /// </summary>
    public void StopIconAnimation()
    {
        if (HossimSettings.IsTesting)
        {
            return;
        }

        if (iconAnimCoroutine != null)
        {
            StopCoroutine(iconAnimCoroutine);
        }

        if (BarIcon != null)
        {
            UIUtil.StartStopDoTweenAnim(iconAnim, false);
        }

        if (BarIconGlow != null)
        {
            UIUtil.StartStopDoTweenAnim(glowAnim, false);
            BarIconGlow.gameObject.SetActive(false);
        }
    }
}
