using System;
using System.Linq;
using System.Numerics;
using GalaxyMerge.Configs;
using GalaxyMerge.Controllers;
using GalaxyMerge.Managers;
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
            WaveData.Data.WaveIndex = index < 0 ? waves.Count - 1 : index;
            WaveData.Data.NormalWaveMultiplier = normalStages;
            WaveData.Data.DifficultWaveMultiplier = difficultStages;
            Add<EnemyController>();
            var music = Add<MusicManager>();
            Wire(music, "_source1", music.gameObject.AddComponent<AudioSource>());
            Wire(music, "_source2", music.gameObject.AddComponent<AudioSource>());
            var debug = Add<DebugDamageInfo>();
            Wire(debug, "damageFormula", debug.gameObject.AddComponent<TextMeshProUGUI>());
            var controller = Add<WaveController>();
            controller.Init(null);

            controller.StartNextWave();

            var config = waves[WaveData.Data.WaveIndex];
            var global = GlobalConfigManager.Main;
            var wave = controller.CurrentWave;
            // Each stage factor is truncated to a whole number before they are multiplied.
            var factor = new BigInteger(Math.Pow(global.WaveMultiplier, normalStages)) * new BigInteger(Math.Pow(global.WaveMultiplierX, difficultStages));
            Assert.Equal(config.Hp.GetValue() * factor, wave.Hp);
            Assert.Equal(index < 0, wave.IsBoss);
            Assert.Equal(config.Enemies.Length, wave.EnemiesAmount);
            Assert.Equal(config.Enemies.Length, wave.EnemiesToSpawn.Count);
            var average = wave.Hp / config.EnemiesAmount;
            foreach (var spawn in wave.EnemiesToSpawn)
            {
                Assert.Contains(spawn.Id, config.Enemies);
                Assert.True(spawn.Hp >= average.MultiplyByFloat(EnemyConfigManager.Instance.GetById(spawn.Id).HpCoefficient));
            }
            Assert.Equal(wave.Hp, wave.EnemiesToSpawn.Aggregate(BigInteger.Zero, (sum, spawn) => sum + spawn.Hp));
        }
    }
}
