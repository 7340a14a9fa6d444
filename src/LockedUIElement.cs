/*
 * Registers with UIUpdateManager at Start and, on every UpdateStep, compares its shown state with
 * IsUnlocked and flips the state when they differ. With ToggleButton set, the state is the child
 * Button's interactable flag; otherwise it is whether the GameObject is active.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class LockedUIElement : MonoBehaviour, IUpdateableUIElement
{
    public bool ToggleButton;
    private Button Button;
        
    private void Awake()
    {
        this.Button = this.GetComponentInChildren<Button>();
    }

    private void Start()
    {
        UIUpdateManager.Instance.AddUpdateableElement(this);
    }

    public abstract bool IsUnlocked();

    public virtual void UpdateStep(float timeDelta)
    {
        this.RefreshToggle();
    }

    private void RefreshToggle()
    {
        var isActive = this.IsActive();
        if (isActive != this.IsUnlocked())
        {
            this.Toggle();
        }
    }

    private bool IsActive()
    {
        if (this.ToggleButton)
        {
            // With ToggleButton set but no Button found, the element reads as inactive and Toggle
            // has nothing to change.
            return this.Button != null ? this.Button.IsInteractable() : false;
        }

        return this.gameObject.activeSelf;
    }

    /// <summary>
    /// IsUnlocked is evaluated again here, so subclasses see it called twice whenever a change
    /// occurs.
    /// </summary>
    private void Toggle()
    {
        if (this.ToggleButton)
        {
            if (this.Button != null)
            {
                this.Button.interactable = this.IsUnlocked();
            }
        }
        else
        {
            this.gameObject.SetActive(this.IsUnlocked());
        }
    }
}
