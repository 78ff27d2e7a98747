using System;
#if UNITY_PURCHASING
using UnityEngine.Purchasing;
#endif

namespace GalaxyMerge.Profile
{
    public class AdsData : ProfileNode<AdsData.AdsDataContainer, AdsData>
    {
        public override AdsDataContainer GetDefaultData()
        {
            return new AdsDataContainer
            {
                adsDisabled = false,
            };
        }

        [Serializable]
        public class AdsDataContainer
        {
            public bool adsDisabled;
        }
    }
}
