/*
 * Reports app activation, ad plays and purchases to the Facebook SDK. The other events are empty
 * methods.
 */
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.Purchasing;

public class FacebookAnalytics : IAnalyticsProvider {
    /// <summary>
    /// If the SDK is not ready yet, activation runs in the Init callback after initialisation
    /// finishes.
    /// </summary>
    public void Init() {
        Debug.Log("FacebookAnalytics Init");
        if (FB.IsInitialized) {
            FB.ActivateApp();
        } else {
            FB.Init(() => { FB.ActivateApp(); });
        }
    }


    public void SendEventBooster(string boosterName) { }


    /// <summary>
    /// On resume (pauseStatus false) it activates the app again, initialising the SDK first if
    /// needed.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus) {
        if (pauseStatus == false) {
            if (FB.IsInitialized) {
                FB.ActivateApp();
            } else {
                FB.Init(() => { FB.ActivateApp(); });
            }
        }
    }


    public void SendEventPlayAd(AdPlaces adPlace) {
        // Plays at the Menu_Rewarded place are not logged; every other place logs "AdPlayed" with
        // a value of 1.
        if (adPlace == AdPlaces.Menu_Rewarded) {
            return;
        }

        FB.LogAppEvent("AdPlayed", 1f);
    }


    public void SendEventUnlockPlane(int planeLvl) { }


    public void SendEventRateUsWindow(string result) { }


    public void SendEventInappPurchase(Product product, string type) {
        if (FB.IsInitialized == false) {
            return;
        }

        // The purchase uses the localised price and currency, with one parameter keyed by the
        // caller's type and holding the transaction id.
        var amount = (float) product.metadata.localizedPrice;
        var currency = product.metadata.isoCurrencyCode;
        var parameters = new Dictionary<string, object>();
        parameters.Add(type, product.transactionID);
        FB.LogPurchase(amount, currency, parameters);
    }


    public void SendEventBuyUpgrade(string upgradeName, int lvl) { }


    public void SendEventTutorialStepFinished(int tutorialStep) { }


    public void SendEventTutorialStepLeftGame(int tutorialStep) { }
}
