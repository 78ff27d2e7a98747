/*
 * Drives DamageBoosterManager one frame at a time with hand-set time steps and checks its damage
 * multiplier after each frame. The booster duration starts 10 s above the manager's multiply-time
 * limit, so the steps cross the limit going down and then run the time out. Buying special_offer_1
 * is expected to raise both the low and the high multiplier by one.
 */
using System.Linq;
using GalaxyMerge.Managers;
using GalaxyMerge.Profile;
using UnityEngine;
using Xunit;

namespace GalaxyMerge.Tests
{
    [Collection("Game")]
    public class DamageBoosterTests : GameTest
    {
        [Theory]
        [InlineData(false, 2, 3)]
        [InlineData(true, 3, 4)]
        public void MultiplierStepsUpAboveMultiplyTimeAndBackBelowItThenEnds(bool offerBought, int low, int high)
        {
            var limit = GlobalConfigManager.Main.DamageBoosterMultiplyTime;
            if (offerBought)
            {
                GlobalData.Data.PurchasedOffers.Add("special_offer_1");
            }
            // Setting the duration before Init is what makes the manager start from a running
            // booster.
            DamageBoosterData.Data.Duration = limit + 10f;
            var manager = Add<DamageBoosterManager>();
            manager.Init(null);
            Assert.Equal(1, manager.CurrentMultiplier);

            // Time left after each frame: limit+9, +8, +7, -3, then below 0 (the frame that crosses
            // 0 still counts down), then over.
            var steps = new[] { 1f, 1f, 1f, 10f, limit, 1f }.Select(dt =>
            {
                // The engine clock is advanced before DoUpdate, so that DoUpdate sees the elapsed
                // time.
                EngineHost.Step(dt);
                manager.DoUpdate();
                return manager.CurrentMultiplier;
            });
            // The Select is lazy: the frames run only here, once each and in order. Enumerating
            // steps a second time would advance the engine again.
            Assert.Equal(new[] { low, high, high, low, low, 1 }, steps.ToArray());
        }
    }
}
