/*
 * Base for tab buttons: it finds the first Button among its children in Awake and lets a
 * controller attach click handlers, while subclasses define how selection looks.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// A single button in a tab button group controller.
/// </summary>
public abstract class TabButton : MonoBehaviour
{
	private Button tabButton;

	/// <summary>
	/// Called by parent controller when selected
	/// </summary>
	public abstract void Select();

	/// <summary>
	/// Called by parent controller when deselected
	/// </summary>
	public abstract void Deselect();

    /// <summary>
    /// Called when tab conditions change (i.e. if you had a level requirement to unlock a tab)
    /// </summary>
    public virtual void Refresh()
    {

    }

    /// <summary>
    /// Subclasses that override this must call base.Awake, or no Button is found and
    /// AddOnClickAction does nothing.
    /// </summary>
    protected virtual void Awake()
    {
	    tabButton = this.GetComponentInChildren<Button>();
	}
	
	public void AddOnClickAction(UnityAction action)
	{
		// Ignores the action silently when no Button was found, including when it is called before
		// Awake.
		if (tabButton != null)
		{
			tabButton.onClick.AddListener(action);
		}
	}
}
