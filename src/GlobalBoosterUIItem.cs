/*
 * Global booster entry in the inventory list, built on the equipment item but with its own
 * selection and stock display. Selection toggles two child objects, "selected" and "unselected",
 * found by name in Awake, instead of swapping the background sprite. CanClick always returns true,
 * so the item can become SelectedItem even when none are owned.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

//ui item for global booster selection. can be clicked even when none are owned
public class GlobalBoosterUIItem : EquipmentUIItem
{
	private GameObject selected;
	private GameObject unselected;

	[SerializeField]
	private GrayoutPanel ImageGrayout; //no items left override to grey

	protected override void Awake () {
		base.Awake();
		
		if(selected == null)
		{
			// Transform.Find with a plain name searches only direct children, so both objects must
			// sit directly under this item.
			Transform selectedChild = base.transform.Find("selected");
			selected = selectedChild != null ? selectedChild.gameObject : null;
			if(selected == null)
			{
				Debug.LogError("There is no child of object " + base.gameObject.name + " with name 'selected'");
			}
		}
		
		if(unselected == null)
		{
			Transform unselectedChild = base.transform.Find("unselected");
			unselected = unselectedChild != null ? unselectedChild.gameObject : null;
			if(unselected == null)
			{
				Debug.LogError("There is no child of object " + base.gameObject.name + " with name 'unselected'");
			}
		}
	}
	
	public override void RefreshSelected (bool selected)
	{
		if (this.selected != null) {
			this.selected.gameObject.SetActive(selected);
		}
		if (unselected != null) {
			unselected.gameObject.SetActive(!selected);
		}
	}
	
	/// <summary>
	/// Shows the bare count instead of the localized owned text: 0 shows red and grays the image
	/// out, 3 shows white.
	/// </summary>
	public override void UpdateStoredText (int stocked)
	{
		if (StoredText != null) {
			string stockedStr = stocked.ToString();
			string color = (stocked <= 0) ? Constants.HexColorRed : Constants.HexColorWhite;
			StoredText.text = UIUtil.GetColoredText(color, stockedStr);
		}
		
		if(ImageGrayout != null)
		{
			ImageGrayout.ToggleGray((stocked <= 0));
		}
	}
	
	protected override bool CanClick ()
	{
		return true;
	}
}
