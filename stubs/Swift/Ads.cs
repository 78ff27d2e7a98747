// Stand-in for the studio's ad library (not available here): every ad is ready and reported watched
using System;
using UnityEngine;

namespace Swift.Ads
{
    public enum AdType
    {
        Interstitial,
        Rewarded
    }

    public class AdsConfig : ScriptableObject
    {
    }

    public class AdmobAdProvider
    {
    }

    public static class Ad
    {
        private static bool _initialized;
        private static Func<bool> _adsDisabled;

        // Each ad shown, with its placement (the game reports it to analytics).
        public static event Action<AdType, Enum> OnAdShown;

        public static void Init(AdmobAdProvider provider, AdsConfig config, Func<bool> adsDisabled)
        {
            _initialized = true;
            _adsDisabled = adsDisabled;
            Console.WriteLine($"[Ads] init {provider.GetType().Name} with {(config ? config.name : "no config")}");
        }

        // Buying ad removal turns off interstitials only; rewarded ads stay on offer.
        public static bool IsAdReady(AdType type)
        {
            return _initialized && (type != AdType.Interstitial || !_adsDisabled());
        }

        public static void Show(AdType type, Enum place, Action<bool> onFinished = null)
        {
            if (!IsAdReady(type))
            {
                Console.WriteLine($"[Ads] {type} at {place} not ready");
                onFinished?.Invoke(false);
                return;
            }
            Console.WriteLine($"[Ads] show {type} at {place}: watched");
            OnAdShown?.Invoke(type, place);
            onFinished?.Invoke(true);
        }
    }
}
