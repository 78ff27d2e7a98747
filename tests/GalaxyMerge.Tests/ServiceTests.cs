/*
 * Runs the game in dev mode through Start.Saved's second argument. The profile has the tutorial
 * done, two level 5 fighters and any given offers marked as bought. The tests cover what pausing,
 * quitting and closing the shop do to the saved gold, scheduled notifications, interstitial ads,
 * and the debug tools that download configs from a local HTTP server.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace GalaxyMerge.Tests
{
    public class ServiceTests
    {
        /// <summary>
        /// Opens the shop and closes its upgrades window. Each close is one shop close for the ad
        /// count.
        /// </summary>
        private const string Shop = "call GamePlayWindow OnShopClick; call UpgradesWindow Hide; ";

        // Dev mode, tutorial done, two fighters; the offers bought.
        private static string Saved(params string[] offers) => Start.Saved(new
        {
            TutorialDataContainer = new { Completed = true, Step = 100 },
            AircraftDataContainer = new { AircraftStates = new[] { 0, 1 }.Select(i => new { Slot = new { Index = i }, IsFighting = true, Level = 5 }) },
            GlobalDataContainer = new { PurchasedOffers = offers },
        }, "{Dev:1}");

        [Fact]
        public void PauseAndQuitSaveTheProfile()
        {
            var save = Saved();
            // The final pause and quit are expected to save the gold shown on the last screen.
            var run = Start.Run("pause; wait 3; call DailyLoginWindowPanel OnClaimClick; wait 6; screen; pause; quit", save);
            var next = Start.Run("wait 3; screen", save);
            // RightToLeft picks the last goldText in the log, which is the value at quit.
            var gold = Regex.Match(run, @"goldText=\S+ ", RegexOptions.RightToLeft);
            Assert.True(gold.Success);
            Assert.Contains(gold.Value, next);
            Assert.Single(Regex.Matches(run, "scheduled .*Daily")); // none while loading
        }

        [Fact]
        public void PauseSchedulesNotifications()
        {
            var save = Saved("special_offer_1");
            var run = Start.Run("resume; wait 3; pause; resume; pause; quit", save);
            // Before any cancel appears, the pause must schedule #1 (gold full) and then #2
            // (daily). The resume must then cancel #2.
            Assert.Matches(@"^((?!cancel)[\s\S])*> pause\n.*#1 .*full of gold.*\n.*#2 .*Daily[\s\S]*cancelled #2", run);
            // Starting again on the same save is expected to cancel #4.
            Assert.Contains("cancelled #4", Start.Run("wait 1", save));
            // Earnings stop growing at the 5 h cap that a bought offer sets.
            var full = DateTime.ParseExact(Regex.Match(run, @"#1 on \w+ at ([^:]+:\d+:\d+)").Groups[1].Value, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            // The gold-full time must fall within two minutes before now plus 5 h, the cap that
            // the bought offer sets.
            Assert.InRange(full, DateTime.Now.AddHours(5).AddMinutes(-2), DateTime.Now.AddHours(5));
        }

        [Fact]
        public void AdsShowOnEveryThirdShopCloseAndPay()
        {
            var script = "wait 3; " + Shop + Shop + Shop + Shop + "call DamageBoosterWindow Show; call DamageBoosterWindow OnBuyForAdClick; wait 2; call DamageBoosterWindow Hide";
            // closes[k] is the log after the k-th close, so closes[3] covers the third close up to
            // the fourth.
            var closes = Start.Run(script, Saved()).Split("UpgradesWindow Hide");
            // With no saved profile the run is in the tutorial, where no interstitial may show.
            // The ad-bought booster is still expected to show X2 there.
            var tutorial = Start.Run(script);
            Assert.Contains("show Interstitial", closes[3]);
            Assert.DoesNotContain("Interstitial", closes[1] + closes[2] + closes[4] + tutorial);
            Assert.Contains("Side message: X2", tutorial);
            // Each provider hears the ad with its parameters, once.
            Assert.Matches(@"Fabric.*Ad_Place {Ad event=Interstitial}[\s\S]*AdPlayed value 1\n.*AppsFlyer.*{Ad_Place=Interstitial}\n.*Firebase.*{Ad_Place=Interstitial}", closes[3]);
            // The log up to the fourth close holds exactly one AdPlayed.
            Assert.Single(Regex.Matches(string.Concat(closes.Take(4)), "AdPlayed"));
        }

        [Fact]
        public void DevToolsWork()
        {
            var save = Saved();
            // Opens the debug window and presses download, then dumps the screen after half a
            // second.
            var load = "call DebugWindow Show; wait 3; call DownloadButton OnPointerClick; wait 0.5; screen; ";
            // A 2 s shake is over by 2.5 s, so key V starts the next one.
            Assert.Matches(@"infoText=error\.\.[\s\S]*camera moved", Start.Run(load + "call CameraBehaviour ShakeCamera 2 1; wait 2.5; key V; wait 0.3; screen", save));
            // Serves a copy of the global config CSV from a temporary folder.
            var dir = Directory.CreateTempSubdirectory().FullName;
            var csv = "/GlobalConfigManager.csv";
            File.Copy(Start.Root() + "/src/Resources/Configs/GlobalConfigManager" + csv, dir + csv);
            // Port 0 lets the server pick a free port. -u makes its first output line, which holds
            // the address, arrive at once.
            using var server = Process.Start(new ProcessStartInfo("python3", "-u -m http.server 0 -b 127.0.0.1 -d " + dir) { RedirectStandardOutput = true });
            try
            {
                // The address is read from the server's first line and passed to the game as the
                // sheets URL.
                var next = Start.Run(load + "key V; screen; hold Space 2; screen; wait 10", save,
                    new() { ["GALAXYMERGE_SHEETS_URL"] = Regex.Match(server.StandardOutput.ReadLine(), @"http:[^)]+").Value });
                Assert.Matches(@"success![\s\S]*DPS: 320 .*Gold: \d+ .*int ready True[\s\S]*camera moved[\s\S]*at 13.55[\s\S]*Formula=\d+ \* \d+ \* \d+", next);
                // Random waves decide whether the boss music starts before or after that screen.
                Assert.Matches(@"> hold Space 2[\s\S]*bossMusic[\s\S]*1 plays battleMusic", next);
            }
            finally
            {
                // The server is killed and the folder removed whether or not the asserts passed.
                server.Kill();
                Directory.Delete(dir, true);
            }
        }
    }
}
