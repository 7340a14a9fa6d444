/*
 * Record naming the subscription package a premium-subscription shop card shows.
 */
using UnityEngine;

public class PremiumSubListData {
	public SubscriptionPackageType PremiumSubPackageType;

	public PremiumSubListData (SubscriptionPackageType subPackageType) {
		PremiumSubPackageType = subPackageType;
	}
}
