/*
 * Describes a gift of currencies, experience, reputation, warehouse items and gift boxes read from
 * JSON, and builds matching lists of icons and amount labels for display. GetDisplaySprites and
 * GetDisplayAmounts walk the same fields with the same checks in the same order, so their entries
 * line up by index. EventId defaults to -1 when the JSON omits it. A gift with that id that is not
 * yet claimed counts as auto-claimable.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;

public class SupportGiftContainer : DataContainer
{
	#region Data Fields

	[JsonProperty("money")]
	public int Money;

	[JsonProperty("premium_money")]
	public int PremiumMoney;

	[JsonProperty("gift_boxes")]
	public GiftBoxType[] GiftBoxes;

	[JsonProperty("warehouse_items")]
	public Dictionary<WarehouseItemType, int> WarehouseItems;

	[JsonProperty("reputation")]
	public int Reputation;

	[JsonProperty("exp")]
	public int Exp;

	[JsonProperty("event_id")]
	public int EventId;

	/// <summary>
	/// Never read from or written to JSON, so it starts false on every deserialized gift.
	/// </summary>
	[JsonIgnore]
	public bool IsClaimed;

	#endregion Data Fields

	#region Builder

	[JsonProperty("id")]
	public int Id;

	[JsonConstructor]
	public SupportGiftContainer()
	{
		// -1 marks a gift with no event. Json.NET runs this constructor first and overwrites
		// EventId only when event_id is present.
		this.EventId = -1;
		this.IsClaimed = false;
	}
	#endregion Builder

	#region Public Methods

	public bool ShouldBeAutoClaimed()
	{
		return !IsClaimed && EventId == -1;
	}

	public List<Sprite> GetDisplaySprites()
	{
		// Capacity 5 is only a starting size. The list grows when more warehouse item or gift box
		// types are present.
		List<Sprite> sprites = new List<Sprite>(5);

		if (Money > 0)
		{
			sprites.Add(ResourcesManager.Instance.CoinSprite);
		}
		if (Exp > 0)
		{
			sprites.Add(ResourcesManager.Instance.ExpStarSprite);
		}
		if (PremiumMoney > 0)
		{
			sprites.Add(ResourcesManager.Instance.DiamondSprite);
		}
		if (Reputation > 0)
		{
			sprites.Add(ResourcesManager.Instance.HeartSprite);
		}
		if (WarehouseItems != null && WarehouseItems.Count > 0)
		{
			foreach (WarehouseItemType key in WarehouseItems.Keys)
			{
				sprites.Add(WarehouseItemDefinition.GetItemSprite(key));
			}
		}
		if (GiftBoxes != null && !GiftBoxes.IsEmpty())
		{
			// Combine all the Gift Boxes down to a dictionary of unique types to their counts
			Dictionary<GiftBoxType, int> giftBoxTypeToCounts =
				GiftBoxes.FrequencyDict();
			// One distinct box type gives a single icon; for boxes [A, A, A] that is one sprite of
			// A. Mixed types give one icon per distinct type.
			if (giftBoxTypeToCounts.Count == 1)
			{
				sprites.Add(GiftManager.GetGiftBoxSprite(GiftBoxes[0]));
			}
			else
			{
				foreach (GiftBoxType key in giftBoxTypeToCounts.Keys)
				{
					sprites.Add(GiftManager.GetGiftBoxSprite(key));
				}
			}
		}
		return sprites;
	}

	public List<string> GetDisplayAmounts()
	{
		List<string> amounts = new List<string>(5);

		if (Money > 0)
		{
			amounts.Add(Money.ToString());
		}
		if (Exp > 0)
		{
			amounts.Add(Exp.ToString());
		}
		if (PremiumMoney > 0)
		{
			amounts.Add(PremiumMoney.ToString());
		}
		if (Reputation > 0)
		{
			amounts.Add(Reputation.ToString());
		}
		if (WarehouseItems != null && WarehouseItems.Count > 0)
		{
			foreach (WarehouseItemType key in WarehouseItems.Keys)
			{
				amounts.Add(WarehouseItems[key].ToString());
			}
		}
		if (GiftBoxes != null && !GiftBoxes.IsEmpty())
		{
			// Combine all the Gift Boxes down to a dictionary of unique types to their counts
			Dictionary<GiftBoxType, int> giftBoxTypeToCounts =
				GiftBoxes.FrequencyDict();
			if (giftBoxTypeToCounts.Count == 1)
			{
				// Base on the length of the Gift Box array if it's all the same type
				amounts.Add(GiftBoxes.Length.ToString());
			}
			else
			{
				// For boxes [A, B, A] this adds one count per distinct type, 2 for A and 1 for B,
				// walking the keys the same way the sprite list does.
				foreach (GiftBoxType key in giftBoxTypeToCounts.Keys)
				{
					amounts.Add(giftBoxTypeToCounts[key].ToString());
				}
			}
		}
		return amounts;
	}

	#endregion Public Methods
}
