/*
 * Base for alert icons polled by UIUpdateManager. Each time RefreshInterval of time has built up,
 * it asks the subclass's ShouldShow and turns all direct children on or off when the answer has
 * changed.
 */
using UnityEngine;

public abstract class UIAlertIcon : MonoBehaviour, IUpdateableUIElement
{
    private float timer;

    [SerializeField]
    protected int RefreshInterval = 1;

    private bool isShown;
    
    protected abstract bool ShouldShow();

    void Start() {
        timer = 0;
        ToggleDisplay(false);

        UIUpdateManager.Instance.AddUpdateableElement(this);
    }

    public virtual void UpdateStep(float timeDelta) {
        timer += timeDelta;
        if (timer >= RefreshInterval) {
            bool shouldShow = ShouldShow();
            //only refresh when changing state
            if (isShown != shouldShow) {
                ToggleDisplay(shouldShow);
            }

            // Resetting to zero drops the overshoot: with an interval of 1 and steps of 0.6, the
            // check fires at 1.2 and the next count starts from 0.
            timer = 0;
        }
    }

    protected virtual void ToggleDisplay(bool show) {
        for (int i = 0; i < transform.childCount; i++) {
            Transform child = transform.GetChild(i);
            child.gameObject.SetActive(show);
        }

        isShown = show;
    }
}
