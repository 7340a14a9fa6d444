/*
 * Base for reward-video buttons. Each fixed step it shows, hides or grays the button depending on
 * whether a video of its RewardType is ready and whether a guided tutorial is active, and it keeps
 * the optional timer and availability labels current. Start must run first: it finds the label,
 * hooks the click, builds the completion callback, and caches the child objects and Image
 * components that visibility toggling uses. A click requests a video with that callback, and
 * subclasses supply the label text through GetButtonLabelText and the reward through
 * OnVideoComplete.
 */
#pragma warning disable CS0108 // hides inherited member

using System;

using UnityEngine;
using UnityEngine.UI;

using TMPro;

/// <summary>
/// This class is for showing a label on an rv button under a certain condition.
/// </summary>
public abstract class RewardVideoActionButton : MonoBehaviour
{
    [SerializeField]
    private TMPro.TextMeshProUGUI ButtonLabel;
    [SerializeField]
    protected TMPro.TextMeshProUGUI ButtonTitleLabel;

    [SerializeField]
    private TextMeshProUGUI NextRvTimerLabel;

    [SerializeField]
    private TextMeshProUGUI RvAvailableLabel;

    /// <summary>
    /// Only Start fills this array with the direct children, so children added later are never
    /// toggled.
    /// </summary>
    private GameObject[] children;
    /// <summary>
    /// Wraps OnVideoComplete so that the subclass override runs as the reward.
    /// </summary>
    private Action onRewardVideoCompleteAction;

    [SerializeField]
    private RewardVideoType RewardType;

    [SerializeField]
    private bool GrayoutWhenUnavailable;
    private Image[] buttonGraphics;

    [SerializeField]
    private Button Button; // default is self

    protected abstract string GetButtonLabelText();
    protected abstract void OnVideoComplete();


    protected virtual void Start()
    {
        // The label must be resolved before RefreshButtonLabel, which does nothing while no label
        // is set.
        this.FindButtonLabel();
        this.RefreshButtonLabel();
        this.AddOnClickListener();
        this.onRewardVideoCompleteAction = delegate ()
        {
            this.OnVideoComplete();
        };
        int numberOfChildren = base.transform.childCount;
        this.children = new GameObject[numberOfChildren];
        for (int i = 0; i < numberOfChildren; i++)
        {
            this.children[i] = base.transform.GetChild(i).gameObject;
        }
        // The default call skips inactive objects, so only Images that are active at Start are
        // grayed later.
        this.buttonGraphics = base.GetComponentsInChildren<Image>();
    }

    protected virtual void FindButtonLabel()
    {
        if (this.ButtonLabel != null)
        {
            return;
        }

        // A plain name passed to Transform.Find matches only direct children named exactly
        // "label".
        Transform labelTransform = base.gameObject.transform.Find("label");
        if (labelTransform == null)
        {
            Debug.LogError("Could not find button label for reward video button named " + this.gameObject.name);
            return;
        }
        this.ButtonLabel = labelTransform.GetComponent<TextMeshProUGUI>();
    }

    protected virtual void RefreshButtonLabel()
    {
        if (this.ButtonLabel == null)
        {
            return;
        }
        string labelText = this.GetButtonLabelText();
        this.ButtonLabel.text = labelText;
        this.RefreshButtonTitleLabel();
    }

    protected virtual void RefreshButtonTitleLabel()
    {
        if (this.ButtonTitleLabel == null)
        {
            return;
        }

        var localizedString = LocalizationManager.GetText("RV_WATCH_AD_TITLE_TEXT");
        var newString = String.Format(localizedString, UIUtil.GetInlineIcon(UIUtil.IconType.PlayVideo));
        this.ButtonTitleLabel.text = newString;
    }

    private void RefreshRVTimerLabel()
    {
        if (this.NextRvTimerLabel != null)
        {
            var maxPerDay = RewardVideoDefinition.GetMaxRVsOfType(this.RewardType);
            // For example, with a cap of 5 and 3 videos available the timer shows. With 5
            // available, or with a cap of 0, it is hidden.
            var isTimerLabelActive = maxPerDay > 0 && MobusiImplementation.Instance.GetAvailableRv(this.RewardType) < maxPerDay;
            // SetActive is called only when the state actually changes.
            if (this.NextRvTimerLabel.IsActive() != isTimerLabelActive)
            {
                this.NextRvTimerLabel.gameObject.SetActive(isTimerLabelActive);
            }

            if (isTimerLabelActive)
            {
                var nextRvLocal = LocalizationManager.GetText("RV_NEXT_RV_TIME_TEXT");
                var nextRvTime = MobusiImplementation.Instance.NextRvTime;
                // The remaining seconds until the next video becomes available are formatted into
                // the localized template.
                var timeString = StringUtil.GetTimeString(TimeManager.GetSecondsUntil(nextRvTime), false);
                nextRvLocal = string.Format(nextRvLocal, timeString);
                this.NextRvTimerLabel.text = nextRvLocal;
            }
        }
    }

    private void RefreshRvAvailableLabel()
    {
        if (this.RvAvailableLabel != null)
        {
            this.RvAvailableLabel.text = this.GetRvAvailableText();
        }
    }

    protected virtual string GetRvAvailableText()
    {
        string rvAvailableText = string.Empty;
        var maxPerDay = RewardVideoDefinition.GetMaxRVsOfType(this.RewardType);
        // With a cap of 5 and 3 available the text is "3/5". With no positive cap the text stays
        // empty.
        if (maxPerDay > 0)
        {
            rvAvailableText = string.Format("{0}/{1}", MobusiImplementation.Instance.GetAvailableRv(this.RewardType), maxPerDay);
        }
        return rvAvailableText;
    }

    private void AddOnClickListener()
    {
        if (this.Button == null)
        {
            // When nothing is assigned, the Button on this same object is used.
            this.Button = base.GetComponent<Button>();
        }
        if (this.Button == null)
        {
            Debug.LogError("Could not find button component for reward video button named " + this.gameObject.name);
            return;
        }
        // Skipping this wiring means clicks never request a video.
        this.Button.onClick.AddListener(this.OnClick);
    }

    public virtual void FixedUpdate()
    {
        if (!GameLoopController.ShouldRunUpdate())
        {
            return;
        }

        this.UpdateVisibility();
        this.RefreshRVTimerLabel();
        this.RefreshRvAvailableLabel();
    }

    protected virtual void UpdateVisibility()
    {
        var show = ShouldShowButton();
        var forceHide = ShouldForceHideButton();
        ToggleVisibility(show, forceHide);
    }

    protected virtual bool ShouldShowButton()
    {
        return MobusiImplementation.Instance.IsRewardVideoReady(this.RewardType);
    }

    private bool ShouldForceHideButton()
    {
        var forceHide = false;
        forceHide = forceHide || TutorialManager.Instance.IsGuidedTutorialActive;
        return forceHide;
    }

    private void ToggleVisibility(bool show, bool forceHide)
    {
        // In grayout mode the graphics stay visible. They swap to the grayscale material when no
        // video is ready, a null material restores the default, and clicks are disabled. When
        // force-hidden, even a grayout button takes the child-toggle path and disappears.
        if (this.GrayoutWhenUnavailable && !forceHide)
        {
            for (int i = 0; i < this.buttonGraphics.Length; i++)
            {
                var mat = show ? null : ResourcesManager.Instance.GrayscaleMat;
                this.buttonGraphics[i].material = mat;
            }
            if (this.Button != null)
            {
                this.Button.interactable = show;
            }
        }
        else
        {
            for (int i = 0; i < this.children.Length; i++)
            {
                // Only the children are toggled and only on change. This object stays active, so
                // FixedUpdate keeps running and can show the button again.
                if (this.children[i] != null && this.children[i].activeSelf != (show && !forceHide))
                {
                    this.children[i].SetActive(show && !forceHide);
                }
            }
        }
    }

    private void OnClick()
    {
        // Passes the callback built in Start, so a click before Start passes a null callback.
        MobusiImplementation.Instance.RequestRewardVideo(this.RewardType, this.onRewardVideoCompleteAction);
    }
}
