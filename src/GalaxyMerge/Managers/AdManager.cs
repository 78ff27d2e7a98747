/*
 * Sets up ads at startup and decides when an interstitial may play. Awake chooses the AdsConfig
 * for the platform and passes it to Ad.Init along with a check of the saved ads-disabled flag.
 * ShowInt answers true once per configured number of calls.
 */
using GalaxyMerge.Configs;
using GalaxyMerge.Profile;
using GalaxyMerge.Utils;
using Swift.Ads;
using SwiftGoogleSheetParser;
using UnityEngine;

namespace GalaxyMerge.Managers
{
    public class AdManager : SingletonBehaviour<AdManager>
    {
        [SerializeField] private AdsConfig androidConfig;
        [SerializeField] private AdsConfig androidProConfig;
        [SerializeField] private AdsConfig iosConfig;
        private AdsConfig config;

        private bool adsDisabled = false;
        private int intWindows = 0;

        public bool ShowInt()
        {
            // Blocked calls do not advance the counter. A call is blocked when ads are disabled,
            // or when the tutorial is unfinished and below step 10. With
            // ShopOpensToShowInterstitial at 3, counted calls return false, false, true, then
            // start over.
            if(AdsData.Data.adsDisabled || (!TutorialData.Data.Completed && TutorialData.Data.Step < 10))
                return false;

            intWindows += 1;
            
            if (intWindows >= GlobalConfigManager.Main.ShopOpensToShowInterstitial)
            {
                intWindows = 0;
                return true;
            }

            return false;
        }
        
        protected override void Awake()
        {
            base.Awake();
            Debug.Log("AD MANAGER ADMOB was loaded");
            // Any platform other than Android falls back to the iOS config.
            if (Application.platform == RuntimePlatform.Android)
                config = GlobalConfigManager.Main.ProVersion ? androidProConfig : androidConfig;
            else
                config = iosConfig;
            Ad.Init(new AdmobAdProvider(), config, () => AdsData.Data.adsDisabled);
            Ad.OnAdShown += (type, place) => AnalyticsManager.Instance.SendEventPlayAd((AdPlaces)place);
        }
    }
}
