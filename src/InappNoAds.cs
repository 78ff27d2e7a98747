/*
 * Handles completion of the non-consumable remove-ads purchase. It reports the purchase, marks ads
 * as disabled in the profile, and saves both that profile node and the whole profile.
 */
using GalaxyMerge.Controllers;
using GalaxyMerge.Profile;
using static GalaxyMerge.Profile.AdsData;
using GalaxyMerge.Utils;
using Swift.Purchaser;
using UnityEngine;
using UnityEngine.Purchasing;

public class InappNoAds : IProduct {
    public readonly string productId;
    public readonly string defaultPrice;

    public string ProductId => productId;
    public ProductType ProductType => ProductType.NonConsumable;
    public string DefaultPrice => defaultPrice;


    public void OnPurchaseCompleted(Product product, bool silent) {
        SingletonBehaviour<AnalyticsManager>.Instance.SendEventInappPurchase(product, "RemoveAds");
        // The flag is saved in its node first and then the full profile is saved, so the change is
        // persisted both ways.
        ProfileNode<AdsDataContainer, AdsData>.Data.adsDisabled = true;
        ProfileNode<AdsDataContainer, AdsData>.Save();
        SingletonBehaviour<GlobalController>.Instance.SaveProfile();
        Debug.Log("ads removed");
    }


    public InappNoAds(string id, string price) {
        productId = id;
        defaultPrice = price;
    }
}
