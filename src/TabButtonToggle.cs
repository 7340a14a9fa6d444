/*
 * A tab button that swaps between two child objects named "selected" and "unselected". Awake looks
 * both up among the direct children and logs an error for any that is missing. Select and Deselect
 * show one and hide the other, skipping any child that was not found.
 */
using UnityEngine;

public class TabButtonToggle : TabButton {

	GameObject selectedPanel;
	GameObject unselectedPanel;

	protected override void Awake() {
		
		base.Awake();
		
		if (selectedPanel == null) {
			var selectedChild = transform.Find("selected");
			selectedPanel = selectedChild != null ? selectedChild.gameObject : null;
			if (selectedPanel == null) {
				Debug.LogError("There is no child tab button of object "+gameObject.name+" with name 'selected'");
			}
		}
		
		if (unselectedPanel == null) {
			var unselectedChild = transform.Find("unselected");
			unselectedPanel = unselectedChild != null ? unselectedChild.gameObject : null;
			if (unselectedPanel == null) {
				Debug.LogError("There is no child tab button of object "+gameObject.name+" with name 'unselected'");
			}
		}
	}

	public override void Deselect() {
		if (selectedPanel != null) {
			selectedPanel.SetActive(false);
		}
		if (unselectedPanel != null) {
			unselectedPanel.SetActive(true);
		}
	}

	public override void Select() {
		if (selectedPanel != null) {
			selectedPanel.SetActive(true);
		}
		if (unselectedPanel != null) {
			unselectedPanel.SetActive(false);
		}
	}
}
