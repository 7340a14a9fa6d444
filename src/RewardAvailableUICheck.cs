using DoozyUI;
using UnityEngine;

//Shows or hides the reward available icon depending on whether a daily reward can be claimed
public class RewardAvailableUICheck : MonoBehaviour {

	public UIElement RewardAvailableIcon;
	
	void FixedUpdate() {
		UIUtil.ShowHideUiElement(RewardAvailableIcon, DailyLoginManager.Instance.IsRewardAvailableForClaiming);
	}

}
