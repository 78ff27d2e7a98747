/*
 * Stores each upgrade's level in the profile, keyed by config Id, where -1 means never bought.
 * Prices and multipliers are derived from that level and the UpgradeConfig. Lookups create a
 * missing entry on demand, so every method works for ids not yet in saved data.
 */
using System;
using System.Collections.Generic;
using GalaxyMerge.Configs;
using GalaxyMerge.Managers;
using System.Numerics;
using SwiftGoogleSheetParser;
#pragma warning disable 618

namespace GalaxyMerge.Profile
{
    public class UpgradeData : ProfileNode<UpgradeData.UpgradeDataContainer, UpgradeData>
    {
        public static void Upgrade(UpgradeConfig config)
        {
            UpgradeSnapshot upgradeData = GetUpgradeData(config);
            // Level stops at config.MaxLevel, and the profile is saved even when nothing changed.
            if (upgradeData.Level < config.MaxLevel)
            {
                upgradeData.Level++;
            }
            Save();
        }
        
        public static UpgradeSnapshot GetUpgradeData(UpgradeConfig config)
        {
            UpgradeSnapshot upgradeData = Data.Upgrades.Find(c => c.Id == config.Id);
            if (upgradeData == null)
            {
                // The new entry is added to Data but only written out on the next Save.
                upgradeData = new UpgradeSnapshot { Id = config.Id, Level = -1 };
                Data.Upgrades.Add(upgradeData);
            }
            return upgradeData;
        }
        
        public static BigInteger GetCurrentPrice(UpgradeConfig config)
        {
            UpgradeSnapshot upgradeData = GetUpgradeData(config);
            // Explicit Prices entries cover the first levels, and beyond them the price is
            // BasePrice times GoldPriceMultiplier to the power Level+1. With 3 prices, Level 4,
            // base 100 and multiplier 2: 2^6 / 2 = 32, so the price is 3200.
            if(upgradeData.Level + 1 < config.Prices.Length)
            {
                return config.Prices[upgradeData.Level + 1].GetValue();
            }

            if (upgradeData.Level >= 0)
            {
                return config.BasePrice.GetValue() * (BigInteger.Pow(config.GoldPriceMultiplier.GetValue(), (upgradeData.Level + 2)) / config.GoldPriceMultiplier.GetValue());
            }
            // Only reached when Level is -1 and Prices is empty.
            return config.BasePrice.GetValue();
        }

        public static float GetCurrentMultiplier(UpgradeConfig config)
        {
            UpgradeSnapshot upgradeData = GetUpgradeData(config);
            if (upgradeData.Level < 0)
            {
                return 0f;
            }
            if (upgradeData.Level < config.Multipliers.Length)
            {
                return config.Multipliers[upgradeData.Level];
            }
            // Past the Multipliers table, the value comes from MultiplierRange at Level /
            // MaxLevel, so Level 5 of 20 evaluates at 0.25.
            return config.MultiplierRange.Evaluate((float)upgradeData.Level / config.MaxLevel);
        }

        public static float GetNextLevelMultiplier(UpgradeConfig config)
        {
            UpgradeSnapshot upgradeData = GetUpgradeData(config);
            // A new entry at -1 reads Multipliers[0] here when the table has entries.
            if (upgradeData.Level + 1 < config.Multipliers.Length)
            {
                return config.Multipliers[upgradeData.Level + 1];
            }
            return config.MultiplierRange.Evaluate((float)(upgradeData.Level + 1) / config.MaxLevel);
        }

        public override UpgradeDataContainer GetDefaultData()
        {
            List<UpgradeSnapshot> upgradeData = new List<UpgradeSnapshot>();
            var configsSource = SheetDictionarySingleton<UpgradeConfig, UpgradeConfigManager>.Instance;
            // Every known upgrade starts at -1.
            foreach (UpgradeConfig item in configsSource.Items)
            {
                upgradeData.Add(new UpgradeSnapshot { Id = item.Id, Level = -1 });
            }
            return new UpgradeDataContainer { Upgrades = upgradeData };
        }
        
        [Serializable]
        public class UpgradeDataContainer
        {
            public List<UpgradeSnapshot> Upgrades;
        }

        [Serializable]
        public class UpgradeSnapshot
        {
            public string Id;
            public int Level;
        }
    }
}
