/*
 * A consumable gem pack. When a purchase completes, it reports the purchase to analytics and then
 * adds the configured gem count to the shop's total.
 */
using System.Numerics;
using GalaxyMerge.Managers;
using GalaxyMerge.Utils;
using Swift.Purchaser;
using UnityEngine;
using UnityEngine.Purchasing;


public class InappGems : IProduct {
    [SerializeField]
    private float _gemsToAdd;

    public string productId;
    public string defaultPrice;

    public string ProductId => productId;
    public ProductType ProductType => ProductType.Consumable;
    public string DefaultPrice => defaultPrice;


    public void OnPurchaseCompleted(Product product, bool silent) {
        SingletonBehaviour<AnalyticsManager>.Instance.SendEventInappPurchase(product, "Gems");
        // Converting the float to BigInteger drops any fractional part, so 2.7 gems add 2.
        SingletonBehaviour<ShopManager>.Instance.Gems += new BigInteger(_gemsToAdd);
    }


    public InappGems(string id, string price, float gems) {
        _gemsToAdd = gems;
        productId = id;
        defaultPrice = price;
    }
}
