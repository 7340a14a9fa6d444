/*
 * Gift reward card with a received marker; RefreshReceived shows exactly one of the two marker
 * objects when both are assigned.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class VipRewardDisplayItem : GiftRewardDisplayItem
{
	[SerializeField]
	private GameObject receivedImage;

	[SerializeField]
	private GameObject notReceivedImage;

	public void RefreshReceived(bool received)
	{
		if(receivedImage != null)
			receivedImage.SetActive(received);
		
		if(notReceivedImage != null)
			notReceivedImage.SetActive(!received);
	}
}
