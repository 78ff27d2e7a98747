/// <summary>
/// Where an ad is shown; the name is the analytics label and the ad placement.
/// </summary>
public enum AdPlaces {
    Menu_Rewarded,
    Interstitial,
    FreePlaneUpgrade,
    DamageBooster,
    Timewarp
}
