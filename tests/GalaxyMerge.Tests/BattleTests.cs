/*
 * Each test writes a profile with Start.Saved, runs the game on it through a Start.Run script, and
 * checks both the printed log and the PlayerPrefs.json that the run writes back into the same
 * profile directory. Save gives every fighter the same level, puts them in slots 0 to n-1 and sets
 * the starting wave. Waves reads the saved wave node back, and Gold reads the gold counter from
 * one screen dump. The log is split on its screen headers, so screens[k] is the k-th dump and
 * screens[0] is whatever came before the first one.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

namespace GalaxyMerge.Tests
{
    public class BattleTests
    {
        // A profile with the tutorial done, as the game writes it.
        private static string Save(int level, int fighters, int wave) => Start.Saved(new
        {
            TutorialDataContainer = new { Completed = true, Step = 100 },
            AircraftDataContainer = new { AircraftStates = Enumerable.Range(0, fighters).Select(i => new { Level = level, Slot = new { Index = i }, IsFighting = true, Order = i }), AircraftPrices = new int[0] },
            WaveDataContainer = new { CurrentWave = new { Value = wave + "" }, WaveIndex = wave, BossIndex = new { Value = "0" } },
        });

        /// <summary>
        /// The wave node sits three JSON layers deep, and each layer is stored as a string. The
        /// file is parsed, then its Strings.key value, then that value's Dict.WaveDataContainer.
        /// </summary>
        private static JToken Waves(string save) => JObject.Parse((string)JObject.Parse((string)JObject.Parse(
            File.ReadAllText(save + "/PlayerPrefs.json"))["Strings"]["key"])["Dict"]["WaveDataContainer"]);

        /// <summary>
        /// Reads only the first goldText in the given text. If there is none, the group value is
        /// empty and int.Parse throws, which fails the test.
        /// </summary>
        private static int Gold(string screen) => int.Parse(Regex.Match(screen, @"goldText=(\d+)").Groups[1].Value);

        [Fact]
        public void FightersKillTheWaveForGoldAndMissesPayNothing()
        {
            // Two level 1 fighters at wave 0.
            var save = Save(1, 2, 0);
            // The dumps are taken at 4, 8, 9 and 18 seconds of game time.
            var output = Start.Run("wait 4; screen; wait 4; screen; wait 1; screen; wait 9; screen", save);
            var screens = output.Split("== screen at ");

            // Before the first wave the shots leave the screen: no gold.
            Assert.Contains("ProjectileController/bullet", screens[1]);
            // 100 is the gold the profile starts with, because no shot has hit anything yet.
            Assert.Equal(100, Gold(screens[1]));
            Assert.Contains("picked skinId: small_1", output);
            Assert.Contains("aircraft_1/top_down", screens[2]);
            // Screens 2 and 3 are joined so that a damage popup showing 5 or 10 counts whichever
            // of the two moments it appears in.
            Assert.Matches(@"textPrefab=(5|10)\b", screens[2] + screens[3]);
            // Wave 1 (60 HP) killed: its health in gold, next wave started, progress saved.
            Assert.True(Gold(screens[4]) >= 160);
            Assert.Equal(2, Regex.Matches(output, "1\\*1=1").Count);
            // Both the index and the string wave value must have advanced to 1 in the saved file.
            Assert.Equal(1, (int)Waves(save)["WaveIndex"]);
            Assert.Equal("1", (string)Waves(save)["CurrentWave"]["Value"]);
            Assert.DoesNotContain("Exception", output);
        }

        [Fact]
        public void BossKilledInTimeEndsTheStageAndATimeoutFallsBack()
        {
            // Level 5 fighters start at wave 2, and the test expects them to kill its boss within
            // 20 seconds.
            var save = Save(5, 2, 2);
            var output = Start.Run("wait 20", save);
            // If the kill message is missing, IndexOf gives -1 and Substring throws, so the test
            // fails here.
            var after = output.Substring(output.IndexOf("Boss killed: camera shakes"));
            // The boss music must start before the kill. That part of the log is everything that
            // comes before the tail.
            Assert.Contains("plays bossMusic", output.Substring(0, output.Length - after.Length));
            Assert.Contains("Zone switch: zone 1", after);
            Assert.Contains("1*4=4", after);
            Assert.Contains("picked skinId: small_2", after);
            Assert.Contains("plays battleMusic", after);
            // Killing the boss is expected to save a DifficultWaveMultiplier of 1.
            Assert.Equal(1, (int)Waves(save)["DifficultWaveMultiplier"]);

            // No fighters: the boss flies away once and the stage starts over at its first wave.
            save = Save(1, 0, 2);
            // With no fighters the boss cannot die, so its timer runs out within the 33 seconds.
            output = Start.Run("wait 33", save);
            Assert.Single(Regex.Matches(output, "Boss timer ran out: boss flies away"));
            after = output.Substring(output.IndexOf("boss flies away"));
            Assert.Contains("picked skinId: small_1", after);
            Assert.DoesNotContain("Zone switch", output);
            // After the fall-back the stage's first wave is saved, both as the index and as the
            // string value.
            Assert.Equal(0, (int)Waves(save)["WaveIndex"]);
            Assert.Equal("0", (string)Waves(save)["CurrentWave"]["Value"]);
            Assert.DoesNotContain("Exception", output);
        }
    }
}
