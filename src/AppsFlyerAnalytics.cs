/*
 * Forwards game analytics events to the AppsFlyer SDK as named events with string parameters. Init
 * configures and then starts the SDK. Each SendEvent method maps one game event to an event name
 * and its parameters, most of them through Send, which wraps a single key and value. Every path
 * returns early inside the Unity editor, so the SDK is never started or called there.
 */
using System.Collections.Generic;
using System.Globalization;
using AppsFlyerSDK;
using UnityEngine;
using UnityEngine.Purchasing;


/// <summary>
/// Sends events to AppsFlyer. Like the other providers, nothing is sent from the Unity editor.
/// </summary>
public class AppsFlyerAnalytics : IAnalyticsProvider {
    // Placeholder: the studio's AppsFlyer dev key goes here.
    private const string DEV_KEY = "APPSFLYER_DEV_KEY";

    public void Init() {
        Debug.Log("AppsFlyerAnalytics Init");
        // Returning here skips both the configuration and the start, so the SDK stays untouched in
        // the editor.
        if (Application.isEditor) {
            return;
        }

        AppsFlyer.initSDK(DEV_KEY, Application.identifier);
        AppsFlyer.startSDK();
    }


    public void SendEventBooster(string boosterName) {
        Send("Booster_Used", "Booster_Name", boosterName);
    }


    public void SendEventPlayAd(AdPlaces adPlace) {
        Send("Ad_Place", "Ad_Place", adPlace.ToString());
    }


    public void SendEventUnlockPlane(int planeLvl) {
        Send("Plane_Unlock", "af_level", planeLvl.ToString());
    }


    public void SendEventRateUsWindow(string result) {
        Send("RateUs_Window", "Stars_Selected", result);
    }


    /// <summary>
    /// Reported as AppsFlyer's purchase event with the store price, so revenue is tracked.
    /// </summary>
    public void SendEventInappPurchase(Product product, string type) {
        if (Application.isEditor) {
            return;
        }

        // The price is formatted with the invariant culture so its decimal separator is always a
        // dot, giving 4.99 rather than 4,99 on a device set to a comma locale.
        var eventValues = new Dictionary<string, string> {
            { "af_content_id", product.definition.id },
            { "af_content_type", type },
            { "af_revenue", product.metadata.localizedPrice.ToString(CultureInfo.InvariantCulture) },
            { "af_currency", product.metadata.isoCurrencyCode }
        };
        AppsFlyer.sendEvent("af_purchase", eventValues);
    }


    public void SendEventBuyUpgrade(string upgradeName, int lvl) {
        if (Application.isEditor) {
            return;
        }

        // Two parameters are sent here, so this method builds its own dictionary instead of going
        // through Send.
        var eventValues = new Dictionary<string, string> {
            { "Upgrade_Name", upgradeName },
            { "af_level", lvl.ToString() }
        };
        AppsFlyer.sendEvent("Upgrade_Bought", eventValues);
    }


    public void SendEventTutorialStepFinished(int tutorialStep) {
        Send("Tutorial_Step_Finished", "Step", tutorialStep.ToString());
    }


    public void SendEventTutorialStepLeftGame(int tutorialStep) {
        Send("Tutorial_Step_Closed_Game", "Step", tutorialStep.ToString());
    }


    /// <summary>
    /// Shared by the single-parameter events, which gives every one of them the editor check.
    /// </summary>
    private static void Send(string eventName, string key, string value) {
        if (Application.isEditor) {
            return;
        }

        AppsFlyer.sendEvent(eventName, new Dictionary<string, string> { { key, value } });
    }
}
