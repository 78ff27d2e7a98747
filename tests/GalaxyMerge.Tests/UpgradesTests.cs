/*
 * Checks that an upgrade's price and multiplier come from its tables first and from formulas
 * after, level by level from never bought (-1) up to MaxLevel, and that upgrading stops at
 * MaxLevel.
 */
using System.Linq;
using GalaxyMerge.Configs;
using GalaxyMerge.Model;
using GalaxyMerge.Profile;
using GalaxyMerge.Utils;
using Xunit;

namespace GalaxyMerge.Tests
{
    [Collection("Game")]
    public class UpgradesTests : GameTest
    {
        /// <summary>
        /// Builds a config with BasePrice 10, price multiplier 3, MaxLevel 5, the given price
        /// table, a two-entry multiplier table and a range of 0.2 to 1.2.
        /// </summary>
        private static UpgradeConfig Config(string id, params long[] prices)
        {
            return new UpgradeConfig
            {
                Id = id,
                BasePrice = new SerializedBigInteger(10),
                GoldPriceMultiplier = new SerializedBigInteger(3),
                MaxLevel = 5,
                Prices = prices.Select(p => new SerializedBigInteger(p)).ToArray(),
                Multipliers = new[] { 0.1f, 0.2f },
                MultiplierRange = new FloatRange { Min = 0.2f, Max = 1.2f }
            };
        }

        [Fact]
        public void PricesAndMultipliersFollowTheTablesThenTheFormulasUpToMaxLevel()
        {
            // With an empty price table, the never-bought price is BasePrice itself.
            Assert.Equal(10, UpgradeData.GetCurrentPrice(Config("bare")));

            var config = Config("test", 7, 9);
            // Levels -1 (never bought) to 5 (MaxLevel). Past the tables: BasePrice x 3^(level+1),
            // and the range at level / MaxLevel.
            long[] prices = { 7, 9, 90, 270, 810, 2430, 7290 };
            // Level 2 is past the two-entry table, so it gets 0.2 + (1.2 - 0.2) × 2/5 = 0.6; level
            // 1 still reads 0.2 from the table.
            float[] multipliers = { 0f, 0.1f, 0.2f, 0.6f, 0.8f, 1f, 1.2f };
            for (var i = 0; i < prices.Length; i++)
            {
                Assert.Equal(i - 1, UpgradeData.GetUpgradeData(config).Level);
                Assert.Equal(prices[i], UpgradeData.GetCurrentPrice(config));
                Assert.Equal(multipliers[i], UpgradeData.GetCurrentMultiplier(config), 4);
                // At the last level there is no next multiplier to check.
                if (i + 1 < multipliers.Length)
                {
                    Assert.Equal(multipliers[i + 1], UpgradeData.GetNextLevelMultiplier(config), 4);
                }
                UpgradeData.Upgrade(config);
            }

            // The sixth Upgrade ran at level 5, so reaching MaxLevel stops further levels.
            Assert.Equal(5, UpgradeData.GetUpgradeData(config).Level);
        }
    }
}
