/*
 * Sends game events to Fabric Answers as custom events, each carrying a single-entry attribute
 * dictionary, and writes a debug log line afterwards. Every sending method returns at once inside
 * the Unity editor. Init only writes a log line. The two tutorial methods do nothing.
 */
using System.Collections.Generic;
using Fabric.Answers;
using UnityEngine;
using UnityEngine.Purchasing;


public class FabricAnalytics : IAnalyticsProvider {
    public void Init() {
        Debug.Log("FabricAnalytics Init");
    }


    public void SendEventBooster(string boosterName) {
        if (Application.isEditor) {
            return;
        }

        var eventArgs = new Dictionary<string, object>();
        eventArgs.Add("Booster", boosterName);
        Answers.LogCustom("Time_Booster", eventArgs);
        Debug.Log("Fabric SendEventBooster " + boosterName);
    }


    public void SendEventPlayAd(AdPlaces adPlace) {
        if (Application.isEditor) {
            return;
        }

        var eventArgs = new Dictionary<string, object>();
        eventArgs.Add("Ad event", adPlace.ToString());
        Answers.LogCustom("Ad_Place", eventArgs);
        Debug.Log("Fabric SendEventPlayAd " + adPlace);
    }


    public void SendEventUnlockPlane(int planeLvl) {
        if (Application.isEditor) {
            return;
        }

        var eventArgs = new Dictionary<string, object>();
        eventArgs.Add("Plane lvl", planeLvl.ToString());
        Answers.LogCustom("Unlock_Plane", eventArgs);
        Debug.Log("Fabric SendEventUnlockPlane " + planeLvl);

        // Besides the general unlock event, a second event is sent when the level is 2 or is 12 or
        // higher.
        if (planeLvl >= 12
            || planeLvl == 2) {
            eventArgs = new Dictionary<string, object>();
            eventArgs.Add("Plane lvl", planeLvl.ToString());
            Answers.LogCustom("Unlock_TopPlanes", eventArgs);
            Debug.Log("Fabric SendEventUnlockTopPlane " + planeLvl);
        }
    }

    public void SendEventRateUsWindow(string result) {
        if (Application.isEditor) {
            return;
        }

        var eventArgs = new Dictionary<string, object>();
        eventArgs.Add("Result", result);
        Answers.LogCustom("RateUs_Window", eventArgs);
        Debug.Log("Fabric SendEventRateUs " + result);
    }


    /// <summary>
    /// The event attribute is the caller's type string, while the debug line prints the store
    /// product id.
    /// </summary>
    public void SendEventInappPurchase(Product product, string type) {
        if (Application.isEditor) {
            return;
        }

        var eventArgs = new Dictionary<string, object>();
        eventArgs.Add("Inapp ID", type);
        Answers.LogCustom("Inapp_Purchase", eventArgs);
        Debug.Log("Fabric SendEventInappPurchase " + product.definition.id);
    }


    /// <summary>
    /// Only the upgrade name is sent; the level argument is not included in the event.
    /// </summary>
    public void SendEventBuyUpgrade(string upgradeName, int lvl) {
        if (Application.isEditor) {
            return;
        }

        var eventArgs = new Dictionary<string, object>();
        eventArgs.Add("UpgradeName", upgradeName);
        Answers.LogCustom("Upgrade_Bought", eventArgs);
        Debug.Log("Fabric SendEventBuyUpgrade " + upgradeName);
    }


    public void SendEventTutorialStepFinished(int tutorialStep) { }


    public void SendEventTutorialStepLeftGame(int tutorialStep) { }
}
