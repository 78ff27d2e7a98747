using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace GalaxyMerge.Tests
{
    public class ServiceTests
    {
        private const string Shop = "call GamePlayWindow OnShopClick; call UpgradesWindow Hide; ";

        // Dev mode, tutorial done, two fighters; ` ~ are escaped quotes.
        private static string Saved()
        {
            var save = Directory.CreateDirectory(Start.NewSave()).FullName;
            var fly = "{~Slot~:{~Index~:0},~IsFighting~:true,~Level~:5}";
            File.WriteAllText(save + "/PlayerPrefs.json", ("{\"Ints\":{\"Dev\":1},\"Strings\":{\"key\":\"{`Dict`:{`TutorialDataContainer`:`{~Completed~:true,~Step~:100}`," +
                "`AircraftDataContainer`:`{~AircraftStates~:[" + fly + "," + fly.Replace('0', '1') + "]}`}}\"}}").Replace("~", "\\\\\\\"").Replace("`", "\\\""));
            return save;
        }

        [Fact]
        public void PauseAndQuitSaveTheProfile()
        {
            var save = Saved();
            var run = Start.Run("pause; wait 3; call DailyLoginWindowPanel OnClaimClick; wait 12; screen; pause; quit", save);
            var next = Start.Run("wait 3; screen", save);
            Assert.Contains(Regex.Match(run, @"goldText=\S+ ", RegexOptions.RightToLeft).Value, next);
            Assert.Single(Regex.Matches(run, "scheduled .*Daily")); // none while loading
        }

        [Fact]
        public void PauseSchedulesNotifications()
        {
            var save = Saved();
            var run = Start.Run("resume; wait 3; pause; resume; pause; quit", save);
            Assert.Matches(@"^((?!cancel)[\s\S])*> pause\n.*#1 .*full of gold.*\n.*#2 .*Daily[\s\S]*cancelled #2", run);
            Assert.Contains("cancelled #4", Start.Run("wait 1", save));
        }

        [Fact]
        public void AdsShowOnEveryThirdShopCloseAndPay()
        {
            var script = "wait 3; " + Shop + Shop + Shop + Shop + "call DamageBoosterWindow Show; call DamageBoosterWindow OnBuyForAdClick; wait 2; call DamageBoosterWindow Hide";
            var closes = Start.Run(script, Saved()).Split("UpgradesWindow Hide");
            var tutorial = Start.Run(script);
            Assert.Contains("show Interstitial", closes[3]);
            Assert.DoesNotContain("Interstitial", closes[1] + closes[2] + closes[4] + tutorial);
            Assert.Contains("Side message: X2", tutorial);
        }

        [Fact]
        public void EventsReachEachProvider()
        {
            var run = Start.Run("wait 3; " + Shop + Shop + Shop, Saved());
            Assert.Matches(@"Fabric.*Ad_Place {Ad event=Interstitial}[\s\S]*AdPlayed value 1\n.*AppsFlyer.*{Ad_Place=Interstitial}\n.*Firebase.*{Ad_Place=Interstitial}", run);
            Assert.Single(Regex.Matches(run, "AdPlayed"));
        }

        [Fact]
        public void DevToolsWork()
        {
            var save = Saved();
            var load = "call DebugWindow Show; wait 3; call DownloadButton OnPointerClick; wait 0.5; screen; ";
            Assert.Contains("infoText=error..", Start.Run(load, save));
            var dir = Directory.CreateTempSubdirectory().FullName;
            var csv = "/GlobalConfigManager.csv";
            File.Copy(Start.Root() + "/src/Resources/Configs/GlobalConfigManager" + csv, dir + csv);
            using var server = Process.Start(new ProcessStartInfo("python3", "-u -m http.server 0 -b 127.0.0.1 -d " + dir) { RedirectStandardOutput = true });
            try
            {
                var next = Start.Run(load + "key V; screen; hold Space 2; screen; wait 10", save,
                    new() { ["GALAXYMERGE_SHEETS_URL"] = Regex.Match(server.StandardOutput.ReadLine(), @"http:[^)]+").Value });
                Assert.Matches(@"success![\s\S]*DPS: 320 .*Gold: 100 .*int ready True[\s\S]*camera moved[\s\S]*at 13.55[\s\S]*Formula=\d+ \* \d+ \* \d+[\s\S]*bossMusic[\s\S]*1 plays battleMusic", next);
            }
            finally
            {
                server.Kill();
                Directory.Delete(dir, true);
            }
        }
    }
}
