/*
 * Keeps support gifts in a static list and grants their rewards to the current player. Gifts are
 * added in bulk or one at a time, and the list is created on first add. ClaimSupportGifts claims
 * and removes the gifts that should be auto-claimed, and ClaimSupportGift applies each positive
 * reward, marks the gift claimed and tells the server outside local play.
 */
using System.Collections.Generic;
using UnityEngine;

public class SupportGiftsManager
{
    private static List<SupportGiftContainer> SupportGifts;

    public static void ClaimSupportGifts() {
        if (SupportGifts == null) {
            return;
        }
        // Walks backwards so RemoveAt does not shift entries that are still to be visited.
        for (int i = SupportGifts.Count - 1; i >= 0; i--) {
            if (SupportGifts[i] != null && SupportGifts[i].ShouldBeAutoClaimed()) {
                ClaimSupportGift(SupportGifts[i]);
                SupportGifts.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Null or already claimed gifts are ignored, so rewards are never granted twice; IsClaimed is
    /// set only after every reward has been applied.
    /// </summary>
    public static void ClaimSupportGift(SupportGiftContainer gift) {
        if(gift == null || gift.IsClaimed) {
            return;
        }

        if(gift.Money > 0) {
            PlayerProfile.CurrentPlayer.ReceiveMoney(gift.Money);
            UIController.Instance.PlayerReceivedMoney(gift.Money);
        }

        if(gift.PremiumMoney > 0) {
            PlayerProfile.CurrentPlayer.ReceivePremiumMoney(gift.PremiumMoney);
            UIController.Instance.PlayerReceivedMoney(gift.PremiumMoney);
        }

        if(gift.Reputation > 0) {
            PlayerProfile.CurrentPlayer.ReceiveReputation(gift.Reputation);
            UIController.Instance.PlayerReceivedRep(gift.Reputation);
        }

        if(gift.Exp > 0) {
            PlayerProfile.CurrentPlayer.ReceiveExp(gift.Exp);
            UIController.Instance.PlayerReceivedExp(gift.Exp);
        }

        if(gift.GiftBoxes != null) {
            for(int i = 0; i < gift.GiftBoxes.Length; i++) {
                GiftManager.Instance.AddGiftBox(gift.GiftBoxes[i]);
            }
        }

		if (gift.WarehouseItems != null) {
            Warehouse.PlayerWarehouse.AddItems(gift.WarehouseItems);
        }

        gift.IsClaimed = true;

        if(!GameStateManager.LocalPlay) {
            ServerCommunicator.Instance.RequestClaimGift(gift.Id);
        }
    }

    /// <summary>
    /// Returns the first non-null unclaimed gift in insertion order, or null when there is none or
    /// no list yet.
    /// </summary>
    public static SupportGiftContainer GetNextUnclaimedGift() {
        if (SupportGifts == null) {
            return null;
        }
        for(int i = 0; i < SupportGifts.Count; i++) {
            if(SupportGifts[i] != null && !SupportGifts[i].IsClaimed) {
                return SupportGifts[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Gifts are appended as given; duplicates are not filtered.
    /// </summary>
    public static void AddSupportGifts(List<SupportGiftContainer> gifts) {
        if (SupportGifts == null) {
            SupportGifts = new List<SupportGiftContainer>();
        }
        SupportGifts.AddRange(gifts);
    }

    public static void AddSupportGift(SupportGiftContainer gifts) {
        if (SupportGifts == null) {
            SupportGifts = new List<SupportGiftContainer>();
        }
        SupportGifts.Add(gifts);
    }
}
