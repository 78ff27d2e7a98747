/*
 * Fans analytics events out to several providers. Start creates and initialises four of them, and
 * each public SendEvent method passes its arguments to every registered provider in the order they
 * were added. The provider list is the only shared state. It stays empty until Start runs, so
 * events sent before then reach no provider. Each provider decides for itself whether and how it
 * records a given event.
 */
using System.Collections.Generic;
using GalaxyMerge.Utils;
using UnityEngine.Purchasing;

public class AnalyticsManager : SingletonBehaviour<AnalyticsManager> {
    /// <summary>
    /// Filled only by AddAnalytics during Start.
    /// </summary>
    private List<IAnalyticsProvider> _providers = new List<IAnalyticsProvider>();
    
    public void Start() {
        AddAnalytics(new FabricAnalytics());
        AddAnalytics(new FacebookAnalytics());
        AddAnalytics(new AppsFlyerAnalytics());
        AddAnalytics(new FirebaseAnalytics());
    }


    /// <summary>
    /// Init runs before the provider joins the list, so no event is sent to a provider that has not
    /// been initialised.
    /// </summary>
    private void AddAnalytics(IAnalyticsProvider provider) {
        provider.Init();
        _providers.Add(provider);
    }


    public void SendEventUnlockPlane(int planeNum) {
        for (var i = 0; i < _providers.Count; i++) {
            _providers[i].SendEventUnlockPlane(planeNum);
        }
    }


    public void SendEventPlayAd(AdPlaces adPlace) {
        for (var i = 0; i < _providers.Count; i++) {
            _providers[i].SendEventPlayAd(adPlace);
        }
    }


    public void SendEventBooster(string boosterName) {
        for (var i = 0; i < _providers.Count; i++) {
            _providers[i].SendEventBooster(boosterName);
        }
    }


    public void SendEventInappPurchase(Product product, string type) {
        for (var i = 0; i < _providers.Count; i++) {
            _providers[i].SendEventInappPurchase(product, type);
        }
    }


    /// <summary>
    /// Maps to the provider method SendEventRateUsWindow; likewise SendEventTutorialStepCompleted
    /// below calls SendEventTutorialStepFinished.
    /// </summary>
    public void SendEventRateUs(string result) {
        for (var i = 0; i < _providers.Count; i++) {
            _providers[i].SendEventRateUsWindow(result);
        }
    }


    public void SendEventBuyUpgrade(string upgradeName, int upgradeLvl) {
        for (var i = 0; i < _providers.Count; i++) {
            _providers[i].SendEventBuyUpgrade(upgradeName, upgradeLvl);
        }
    }


    public void SendEventTutorialStepCompleted(int tutorialStep) {
        for (var i = 0; i < _providers.Count; i++) {
            _providers[i].SendEventTutorialStepFinished(tutorialStep);
        }
    }


    public void SendEventTutorialStepLeftGame(int tutorialStep) {
        for (var i = 0; i < _providers.Count; i++) {
            _providers[i].SendEventTutorialStepLeftGame(tutorialStep);
        }
    }
}
