/*
 * Tests how WaveController builds a wave. The wave's HP is scaled by normal and difficult stage
 * multipliers and split across its spawns, and a low-HP wave with more enemies than kinds still
 * spawns every enemy. EnemyController is checked separately for giving enemies slots from its slot
 * patterns. Waves adds the components a WaveController needs and fills their fields before Init,
 * so each test can call StartNextWave on a fresh controller.
 */
using System;
using System.Linq;
using System.Numerics;
using System.Threading.Tasks;
using GalaxyMerge.Behaviours;
using GalaxyMerge.Configs;
using GalaxyMerge.Controllers;
using GalaxyMerge.Managers;
using GalaxyMerge.Model;
using GalaxyMerge.Profile;
using TMPro;
using UnityEngine;
using Xunit;

namespace GalaxyMerge.Tests
{
    [Collection("Game")]
    public class WaveHealthTests : GameTest
    {
        // Wave -1 is the last config, the boss. Shipped waves used here have coefficients <= 1.
        [Theory]
        [InlineData(0, 0, 0)]
        [InlineData(-1, 2, 1)]
        public void WaveHpScalesPerStageAndIsSplitOverItsSpawns(int index, int normalStages, int difficultStages)
        {
            var waves = WaveConfigManager.Instance.Items;
            // Set before the controller is built; the config read later at this same index shows
            // the wave is built for the stored index.
            WaveData.Data.WaveIndex = index < 0 ? waves.Count - 1 : index;
            WaveData.Data.NormalWaveMultiplier = normalStages;
            WaveData.Data.DifficultWaveMultiplier = difficultStages;
            var controller = Waves();

            controller.StartNextWave();

            var config = waves[WaveData.Data.WaveIndex];
            var global = GlobalConfigManager.Main;
            var wave = controller.CurrentWave;
            // Each stage factor is truncated to a whole number before they are multiplied.
            var factor = new BigInteger(Math.Pow(global.WaveMultiplier, normalStages)) * new BigInteger(Math.Pow(global.WaveMultiplierX, difficultStages));
            // With no stages (0, 0), both factors are 1, so the wave HP equals the config HP.
            Assert.Equal(config.Hp.GetValue() * factor, wave.Hp);
            Assert.Equal(index < 0, wave.IsBoss);
            Assert.Equal(config.EnemiesAmount, wave.EnemiesAmount);
            Assert.Equal(config.EnemiesAmount, wave.EnemiesToSpawn.Count);
            // BigInteger division truncates, so this average can sit just below the true share.
            var average = wave.Hp / config.EnemiesAmount;
            foreach (var spawn in wave.EnemiesToSpawn)
            {
                Assert.Contains(spawn.Id, config.Enemies);
                // Every spawn gets at least the average scaled by its own enemy's HpCoefficient,
                // and the next check proves the shares add up to exactly the wave's HP.
                Assert.True(spawn.Hp >= average.MultiplyByFloat(EnemyConfigManager.Instance.GetById(spawn.Id).HpCoefficient));
            }
            Assert.Equal(wave.Hp, wave.EnemiesToSpawn.Aggregate(BigInteger.Zero, (sum, spawn) => sum + spawn.Hp));
        }

        // Five enemies of two kinds share 7 HP: every one spawns, and the leftover goes out 1 at a time.
        [Fact]
        public void MoreEnemiesThanKindsAndLittleHealthStillSplitInFull()
        {
            var config = WaveConfigManager.Instance.Items[0];
            // The wave config is shared with other tests, so its fields are saved here and put
            // back in finally.
            var (enemies, amount, hp) = (config.Enemies, config.EnemiesAmount, config.Hp);
            (config.Enemies, config.EnemiesAmount, config.Hp) = (new[] { "small", "medium" }, 5, new SerializedBigInteger(7));
            try
            {
                var controller = Waves();
                // Runs on a task with a 5 s limit, so a split that never finishes fails the test
                // instead of hanging it.
                Assert.True(Task.Run(controller.StartNextWave).Wait(5000));
                Assert.Equal(5, controller.CurrentWave.EnemiesToSpawn.Count);
                Assert.Equal(7, controller.CurrentWave.EnemiesToSpawn.Aggregate(BigInteger.Zero, (sum, spawn) => sum + spawn.Hp));
            }
            finally
            {
                (config.Enemies, config.EnemiesAmount, config.Hp) = (enemies, amount, hp);
            }
        }

        // Past the last slot pattern, the enemies share its slots in turn.
        [Fact]
        public void MoreEnemiesThanPatternsShareTheLastPatternsSlots()
        {
            var controller = Add<EnemyController>();
            var slots = new[] { Add<EnemySlot>(), Add<EnemySlot>() };
            var one = Add<EnemySlotPattern>();
            var two = Add<EnemySlotPattern>();
            (one.Slots, two.Slots) = (new[] { slots[1] }, slots);
            Wire(controller, "_slotPatterns", new[] { one, two });
            controller.ActiveEnemies.AddRange(new[] { Add<EnemyBehaviour>(), Add<EnemyBehaviour>(), Add<EnemyBehaviour>() });

            controller.AssignEnemySlots();

            // Three enemies are more than the two patterns, so the last pattern's slots are used
            // in turn: 0, 1, then 0 again.
            Assert.Equal(new[] { slots[0], slots[1], slots[0] }, controller.ActiveEnemies.Select(enemy => enemy.Slot));
        }

        private WaveController Waves()
        {
            Add<EnemyController>();
            var music = Add<MusicManager>();
            Wire(music, "_source1", music.gameObject.AddComponent<AudioSource>());
            Wire(music, "_source2", music.gameObject.AddComponent<AudioSource>());
            var debug = Add<DebugDamageInfo>();
            Wire(debug, "damageFormula", debug.gameObject.AddComponent<TextMeshProUGUI>());
            var controller = Add<WaveController>();
            // The components added above are created first, so they exist by the time Init runs.
            controller.Init(null);
            return controller;
        }
    }
}
