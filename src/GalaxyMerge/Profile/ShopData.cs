/*
 * Holds the player's currencies, highest aircraft level and cooldown timestamps, and separately a
 * running gold total in TotalGoldData. Defaults come from the aircraft and global configs, which
 * are read whenever either node is first built or reset.
 */
using System;
using System.Numerics;
using GalaxyMerge.Configs;
using GalaxyMerge.Managers;
using GalaxyMerge.Model;
using UnityEngine;

namespace GalaxyMerge.Profile
{
    public class ShopData : ProfileNode<ShopData.ShopDataContainer, ShopData>
    {
        public override ShopDataContainer GetDefaultData()
        {
            // LastAircraftForAdWatchTime and LastFreeUpgradeTime start one day back, so
            // GetSecondsSince reports about 86400 seconds for them on a new profile.
            return new ShopDataContainer
            {
                Gold = new SerializedBigInteger(AircraftConfigManager.Instance.GetByLevel(1).GoldPrice.Value),
                Gems = new SerializedBigInteger(GlobalConfigManager.Main.StartGems.GetValue()),
                HighestAircraftLevel = 1,
                LastAircraftForAdWatchTime = (DateTime.Now - TimeSpan.FromDays(1f)).ToString(),
                LastFreeUpgradeTime = (DateTime.Now - TimeSpan.FromDays(1f)).ToString()
            };
        }

        [Serializable]
        public class ShopDataContainer
        {
            /// <summary>
            /// GetDefaultData does not set ResetProgress or LastSessionTime, so they start as false
            /// and null.
            /// </summary>
            public bool ResetProgress;
            public SerializedBigInteger Gold;
            public SerializedBigInteger Gems;
            public int HighestAircraftLevel;
            public string LastSessionTime;
            public string LastAircraftForAdWatchTime;
            public string LastFreeUpgradeTime;
        }
    }

    public class TotalGoldData : ProfileNode<TotalGoldData.TotalGoldDataContainer, TotalGoldData>
    {
        public override TotalGoldDataContainer GetDefaultData()
        {
            return new TotalGoldDataContainer
            {
                TotalGold = new SerializedBigInteger(GlobalConfigManager.Main.StartGold.GetValue())
            };
        }

        [Serializable]
        public class TotalGoldDataContainer
        {
            public SerializedBigInteger TotalGold;
        }
    }
}
