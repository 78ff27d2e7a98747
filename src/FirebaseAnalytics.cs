using Firebase.Analytics;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Logs game events to Firebase Analytics, either with parameter arrays or with a single name and
/// value pair, followed by a debug log line. Every method except Init returns at once inside the
/// Unity editor, and Init only logs.
/// </summary>
public class FirebaseAnalytics : IAnalyticsProvider {
    public void Init() {
        Debug.Log("FirebaseAnalytics Init");
    }


    public void SendEventBooster(string boosterName) {
        if (Application.isEditor) {
            return;
        }

        var @params = new[] {
            new Parameter("Booster_Name", boosterName)
        };
        Firebase.Analytics.FirebaseAnalytics.LogEvent("Booster_Used", @params);

        Debug.Log("Firebase SendEventBooster " + boosterName);
    }


    public void SendEventPlayAd(AdPlaces adPlace) {
        if (Application.isEditor) {
            return;
        }

        var @params = new[] {
            new Parameter("Ad_Place", adPlace.ToString())
        };
        Firebase.Analytics.FirebaseAnalytics.LogEvent("Ad_Place", @params);

        Debug.Log("Firebase SendEventPlayAd " + adPlace);
    }


    /// <summary>
    /// The plane level is sent as a string under Firebase's standard level parameter.
    /// </summary>
    public void SendEventUnlockPlane(int planeLvl) {
        if (Application.isEditor) {
            return;
        }

        var @params = new[] {
            new Parameter(Firebase.Analytics.FirebaseAnalytics.ParameterLevel, planeLvl.ToString())
        };
        Firebase.Analytics.FirebaseAnalytics.LogEvent("Plane_Unlock", @params);

        Debug.Log("Firebase SendEventUnlockPlane " + planeLvl);
    }

    /// <summary>
    /// The result string is sent as the value of a single parameter.
    /// </summary>
    public void SendEventRateUsWindow(string result) {
        if (Application.isEditor) {
            return;
        }

        Firebase.Analytics.FirebaseAnalytics.LogEvent("RateUs_Window", "Stars_Selected", result);

        Debug.Log("Firebase SendEventRateUs " + result);
    }


    public void SendEventInappPurchase(Product product, string type) {
        if (Application.isEditor) {
            return;
        }

        // The caller's type string is sent as the product id parameter, while the debug line
        // prints the store product id.
        Firebase.Analytics.FirebaseAnalytics.LogEvent("Inapp_Bought", "Inapp_Id", type);
        Debug.Log("Firebase SendEventInappPurchase " + product.definition.id);
    }


    public void SendEventBuyUpgrade(string upgradeName, int boughtLvl) {
        if (Application.isEditor) {
            return;
        }

        // Unlike the plane unlock event, the upgrade level is passed as a number rather than a
        // string.
        var @params = new[] {
            new Parameter("Upgrade_Name", upgradeName),
            new Parameter(Firebase.Analytics.FirebaseAnalytics.ParameterLevel, boughtLvl)
        };
        Firebase.Analytics.FirebaseAnalytics.LogEvent("Upgrade_Bought", @params);

        Debug.Log("Firebase SendEventBuyUpgrade " + upgradeName);
    }


    /// <summary>
    /// Step finished and step left game are separate event names, each with the step number as a
    /// string parameter.
    /// </summary>
    public void SendEventTutorialStepFinished(int tutorialStep) {
        if (Application.isEditor) {
            return;
        }

        Firebase.Analytics.FirebaseAnalytics.LogEvent(
            "Tutorial_Step_Finished",
            "Step",
            tutorialStep.ToString());

        Debug.Log("Firebase SendEventRateUs " + tutorialStep);
    }


    public void SendEventTutorialStepLeftGame(int tutorialStep) {
        if (Application.isEditor) {
            return;
        }

        Firebase.Analytics.FirebaseAnalytics.LogEvent(
            "Tutorail_Step_Closed_Game",
            "Step",
            tutorialStep
               .ToString());

        Debug.Log("Firebase SendEventRateUs " + tutorialStep);
    }
}
