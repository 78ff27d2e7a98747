/*
 * Checks how AircraftData prices an aircraft in gold: the price rises with purchases by the
 * config's multiplier, then the upgrade discount and each active discount booster are taken off
 * it.
 */
using GalaxyMerge.Configs;
using GalaxyMerge.Controllers;
using GalaxyMerge.Managers;
using GalaxyMerge.Model;
using GalaxyMerge.Profile;
using Xunit;

namespace GalaxyMerge.Tests
{
    [Collection("Game")]
    public class AircraftPriceTests : GameTest
    {
        // Each discount is taken from the undiscounted price; the upgrade discount is the first
        // level of the shipped gold_discount upgrade (5%). A damage booster is always active and
        // must not count.
        [Theory]
        [InlineData(100, 0, true, new[] { 0.2f, 0.1f }, 65)]
        [InlineData(100, 2, true, new[] { 0.2f }, 169)]
        [InlineData(100, 2, false, new[] { 0.7f, 0.6f }, 1)]
        [InlineData(0, 1, false, new float[0], 1)]
        public void GoldPriceGrowsWithPurchasesLessUpgradeAndBoosterDiscounts(long goldPrice, int purchases, bool upgraded, float[] boosters, long expected)
        {
            var controller = Add<BoosterController>();
            Add<AnalyticsManager>();
            Add<AircraftController>();
            var config = new AircraftConfig { Id = "test", Level = 1, GoldPrice = new SerializedBigInteger(goldPrice), PriceMultiplier = 1.5f };
            // Runs purchases + 1 times, yet row one still expects 100 before discounts, so the
            // base price is 100 × 1.5^purchases, e.g. 225 for two.
            for (var i = 0; i <= purchases; i++)
            {
                AircraftData.UpgradeAircraftPrice(config);
            }
            if (upgraded)
            {
                UpgradeData.Upgrade(UpgradeConfigManager.Instance.GetByType(UpgradeType.AircraftGoldDiscount));
            }
            controller.ActivateBooster(new BoosterConfig { Id = "damage", Type = BoosterType.Damage, Value = 0.5f, Duration = 60 });
            // Row one expects 100 less 5%, 20% and 10%, giving 65; row two expects 225 less 25%,
            // which is 168.75, as 169.
            for (var i = 0; i < boosters.Length; i++)
            {
                controller.ActivateBooster(new BoosterConfig { Id = "discount" + i, Type = BoosterType.AircraftGoldDiscount, Value = boosters[i], Duration = 60 });
            }

            // Rows three and four, whose discounts pass 100% or whose price is 0, both expect 1,
            // so the result does not drop below 1 there.
            Assert.Equal(expected, AircraftData.GetCurrentGoldPrice(config));
        }
    }
}
