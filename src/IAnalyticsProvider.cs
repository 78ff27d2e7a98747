/*
 * Declares the analytics calls the game makes: Init, then one method per event, covering boosters,
 * ads, plane unlocks, rating answers, purchases, upgrades and tutorial steps.
 */
using UnityEngine.Purchasing;

public interface IAnalyticsProvider {
    void Init();
    void SendEventBooster(string boosterName);
    void SendEventPlayAd(AdPlaces adPlace);
    void SendEventUnlockPlane(int planeLvl);
    void SendEventRateUsWindow(string result);
    void SendEventInappPurchase(Product product, string type);
    void SendEventBuyUpgrade(string upgradeName, int lvl);
    void SendEventTutorialStepFinished(int tutorialStep);
    void SendEventTutorialStepLeftGame(int tutorialStep);
}
