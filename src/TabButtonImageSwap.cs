/*
 * Finds the enclosing TabButtonGroupController and the first Image in Awake. On Select or Deselect
 * it shows the controller's selected or deselected sprite on that Image.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Button with tabs - swaps the sprite for the button when the tab is selected.
/// </summary>
public class TabButtonImageSwap : TabButton
{
	private TabButtonGroupController tabButtonGroupController;
	private Image image;

	protected override void Awake()
	{
		base.Awake();
		// GetComponentInParent also checks this object itself; a missing controller is only logged
		// and does not stop the component.
		tabButtonGroupController = this.GetComponentInParent<TabButtonGroupController>();
		if (tabButtonGroupController == null)
		{
			Debug.LogError(this.gameObject.name + " - TabButtonImageSwap should be child of TabButtonGroupController");
		}

		// we assume the sprite is attached directly to the child of the button object
		image = this.GetComponentInChildren<Image>();
		if (image == null)
		{
			Debug.LogError(this.gameObject.name + " - TabButtonImageSwap should have image");
		}
	}
	
	public override void Deselect()
	{
		// If the controller, its sprite or the Image is missing, the current sprite is left as it
		// is.
		if (tabButtonGroupController != null && tabButtonGroupController.TabDeselectedSprite != null && image != null)
		{
			image.sprite = tabButtonGroupController.TabDeselectedSprite;
		}
	}

	public override void Select()
	{
		if (tabButtonGroupController != null && tabButtonGroupController.TabSelectedSprite != null && image != null)
		{
			image.sprite = tabButtonGroupController.TabSelectedSprite;
		}
	}
}
