/*
 * Round-trips profile nodes through save and reload: TutorialData, WaveData, AircraftData and
 * ShopData. Each test changes Data, calls the node's Save and then ProfileManager.Save, and reads
 * the values back after ReloadProfile.
 */
using System.Numerics;
using GalaxyMerge.Managers;
using GalaxyMerge.Model;
using GalaxyMerge.Profile;
using SwiftMerger;
using Xunit;

namespace GalaxyMerge.Tests
{
    [Collection("Game")]
    public class ProfileStorageTests : GameTest
    {
        [Fact]
        public void NodesWrittenWithNewtonsoftReadBackWithJsonUtility()
        {
            // 10^30 + 7 does not fit in a long, so the wave must survive as a full BigInteger.
            var wave = BigInteger.Pow(10, 30) + 7;
            TutorialData.Data.Step = 8;
            WaveData.Data.CurrentWave.Set(wave);
            AircraftData.Data.AircraftStates.Add(new AircraftState { Level = 3, Slot = new SlotInfo { Index = 4 }, IsFighting = true, Order = 2 });
            AircraftData.Data.AircraftPrices.Add(new AircraftPriceData { AircraftLevel = 3, CurrentUpgradeLevel = 5 });
            // Each node is saved first and ProfileManager.Save runs last.
            TutorialData.Save();
            WaveData.Save();
            AircraftData.Save();
            ProfileManager.Save();

            ReloadProfile();

            Assert.Equal(8, TutorialData.Data.Step);
            Assert.Equal(wave, WaveData.Data.CurrentWave.GetValue());
            var state = Assert.Single(AircraftData.Data.AircraftStates);
            Assert.Equal((3, 4, true, 2), (state.Level, state.Slot.Index, state.IsFighting, state.Order));
            var price = Assert.Single(AircraftData.Data.AircraftPrices);
            Assert.Equal((3, 5), (price.AircraftLevel, price.CurrentUpgradeLevel));
        }

        [Fact]
        public void NodesAreNotSavedUntilTheTutorialPassesStepSeven()
        {
            // At step 7 the wave index is not kept, so the reload finds the default 0.
            TutorialData.Data.Step = 7;
            WaveData.Data.WaveIndex = 2;
            WaveData.Save();
            ProfileManager.Save();
            ReloadProfile();
            Assert.Equal(0, WaveData.Data.WaveIndex);

            // The same steps at step 8 keep the index.
            TutorialData.Data.Step = 8;
            WaveData.Data.WaveIndex = 2;
            WaveData.Save();
            ProfileManager.Save();
            ReloadProfile();
            Assert.Equal(2, WaveData.Data.WaveIndex);
        }

        // A start gold other than the default (level 1's price) shows whether the wipe saved it.
        [Fact]
        public void DeleteAllSavesTheStartGold()
        {
            var main = GlobalConfigManager.Main;
            var startGold = main.StartGold;
            // The config is shared across the collection, so the finally puts the old start gold
            // back.
            main.StartGold = new SerializedBigInteger(250);
            try
            {
                TutorialData.Data.Step = 8;
                // 999 is saved first, so that a wipe that kept the old gold would fail the check.
                ShopData.Data.Gold = new SerializedBigInteger(999);
                ShopData.Save();

                ProfileManager.DeleteAll();
                ReloadProfile();

                Assert.Equal(250, ShopData.Data.Gold.GetValue());
            }
            finally
            {
                main.StartGold = startGold;
            }
        }
    }
}
