/*
 * Keeps the player's placed aircraft and, for each aircraft level, how many times its gold price
 * has been raised, and prices a purchase from that count. GetCurrentGoldPrice reads the entry
 * through GetAircraftPriceData, which creates a missing entry via UpgradeAircraftPrice, so pricing
 * a level for the first time adds a record at upgrade level 0. These methods change the shared
 * node container in memory only; none of them calls Save.
 */
using System.Collections.Generic;
using System.Numerics;
using GalaxyMerge.Configs;
using GalaxyMerge.Controllers;
using GalaxyMerge.Managers;
using SwiftMerger;
using UnityEngine;

namespace GalaxyMerge.Profile
{
    public class AircraftData : ProfileNode<AircraftDataContainer, AircraftData>
    {
        public override AircraftDataContainer GetDefaultData()
        {
            return new AircraftDataContainer
            {
                AircraftStates = new List<AircraftState>(),
                AircraftPrices = new List<AircraftPriceData>()
            };
        }


        /// <summary>
        /// The first call for a level only creates its entry at upgrade level 0, and each later
        /// call adds one, so after three calls that level's CurrentUpgradeLevel is 2.
        /// </summary>
        public static void UpgradeAircraftPrice(AircraftConfig config)
        {
            AircraftPriceData priceData =
                Data.AircraftPrices.Find(data => data.AircraftLevel == config.Level);
            if (priceData == null)
            {
                priceData = new AircraftPriceData
                {
                    AircraftLevel = config.Level,
                    CurrentUpgradeLevel = 0
                };
                Data.AircraftPrices.Add(priceData);
            }
            else
            {
                priceData.CurrentUpgradeLevel++;
            }
        }

        public static BigInteger GetCurrentGoldPrice(AircraftConfig config)
        {
            var discount = UpgradeData.GetCurrentMultiplier(
                UpgradeConfigManager.Instance.GetByType(UpgradeType.AircraftGoldDiscount));
            var priceData = GetAircraftPriceData(config.Level);
            // The config's gold price is scaled by PriceMultiplier raised to the upgrade level,
            // e.g. a multiplier of 1.5 at upgrade level 2 gives a factor of 2.25.
            var priceWithoutDiscount = config.GoldPrice.GetValue().MultiplyByFloat(Mathf.Pow(config.PriceMultiplier, priceData.CurrentUpgradeLevel), 1000);

            var price = priceWithoutDiscount;
            // Both paths subtract the upgrade discount and each active gold-discount booster as
            // shares of the undiscounted price and never return less than 1. Taking
            // MultiplyByFloat as plain multiplication, 1000 with a 0.1 discount and one 0.2
            // booster leaves 700. A zero undiscounted price returns 1 directly only once the level
            // has been upgraded.
            if (priceData.CurrentUpgradeLevel != 0)
            {
                if(price == 0) return 1;
                
                price -= priceWithoutDiscount.MultiplyByFloat(discount, 1000);
                foreach (var boosterConfig in BoosterController.Instance.GetActiveBoosters(BoosterType.AircraftGoldDiscount))
                {
                    price -= priceWithoutDiscount.MultiplyByFloat(boosterConfig.Value, 1000);
                }
        
                return BigInteger.Max(price, BigInteger.One);
            }

            price -= priceWithoutDiscount.MultiplyByFloat(discount, 1000);
            foreach (var boosterConfig in BoosterController.Instance.GetActiveBoosters(BoosterType.AircraftGoldDiscount))
            {
                price -= priceWithoutDiscount.MultiplyByFloat(boosterConfig.Value, 1000);
            }
        
            return BigInteger.Max(price, BigInteger.One);
        }

        public static AircraftPriceData GetAircraftPriceData(int level)
        {
            foreach (var priceData in Data.AircraftPrices)
            {
                if (priceData.AircraftLevel == level)
                {
                    return priceData;
                }
            }

            // A missing entry is created at upgrade level 0 and the search repeats, which finds it
            // when the config returned for this level carries the same Level.
            UpgradeAircraftPrice(AircraftConfigManager.Instance.GetByLevel(level));
            return GetAircraftPriceData(level);
        }

        public static AircraftState SaveNewAircraft(AircraftConfig config, SlotInfo slot, bool fighting)
        {
            // Order and BoxId are left at 0 and null.
            var aircraftState = new AircraftState()
            {
                Level = config.Level,
                Slot = slot,
                IsFighting = fighting,
            };

            Data.AircraftStates.Add(aircraftState);
            return aircraftState;
        }
    }

    [System.Serializable]
    public class AircraftDataContainer
    {
        public List<AircraftState> AircraftStates;
        public List<AircraftPriceData> AircraftPrices;

        /// <summary>
        /// GetDefaultData does not set this, so a new container takes 1 from the initializer.
        /// </summary>
        public int Level = 1;
    }

    [System.Serializable]
    public class AircraftState
    {
        public int Level;
        public SlotInfo Slot;
        public bool IsFighting;
        public int Order;
        public string BoxId;
    }

    [System.Serializable]
    public class AircraftPriceData
    {
        public int AircraftLevel;
        public int CurrentUpgradeLevel;
    }
}
