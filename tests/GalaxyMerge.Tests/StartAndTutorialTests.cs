/*
 * End-to-end tests that drive the game through scripted runs and check the text each run returns.
 * The first serves edited copies of two config sheets from a local Python HTTP server, points the
 * game at it through an environment variable, then runs the game twice on one save. The second
 * runs the tutorial across two runs on one save, checking that the second run carries on from the
 * step the first one reached and does not repeat it.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Xunit;

namespace GalaxyMerge.Tests
{
    public class StartAndTutorialTests
    {
        /// <summary>
        /// Copies a sheet's CSV from the source tree into folder with every occurrence of from
        /// replaced by to; if from is absent, the copy is unchanged.
        /// </summary>
        private static void Serve(string folder, string sheet, string from, string to)
        {
            var local = Path.Combine(Start.Root(), "src", "Resources", "Configs", sheet, sheet + ".csv");
            File.WriteAllText(Path.Combine(folder, sheet + ".csv"), File.ReadAllText(local).Replace(from, to));
        }

        [Fact]
        public void StartUsesNewerServerSheetsAndRestoresTheProfile()
        {
            var dir = Directory.CreateDirectory(Start.NewSave()).FullName;
            Serve(dir, "GlobalConfigManager", "main,false,100,50,1,", "main,false,100,50,2,");
            Serve(dir, "BoxConfigManager", "FreeBox,0,0,0,box", "FreeBox,0,0,0,market_box");
            // Binding to port 0 lets the system pick a free port; the listener is stopped at once
            // so the Python server can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var server = Process.Start(new ProcessStartInfo("python3", $"-m http.server {port} --bind 127.0.0.1 --directory \"{dir}\"")
                { RedirectStandardError = true, RedirectStandardOutput = true });
            try
            {
                // The game must not start before the server accepts connections, so this retries a
                // TCP connect every 100 ms until one succeeds.
                for (var up = false; !up;)
                {
                    try { new TcpClient("127.0.0.1", port).Dispose(); up = true; }
                    catch (SocketException) { System.Threading.Thread.Sleep(100); }
                }

                // Both runs get this variable, so both read their sheets from the local server.
                var env = new Dictionary<string, string> { ["GALAXYMERGE_SHEETS_URL"] = "http://127.0.0.1:" + port };
                var save = Start.NewSave();
                var first = Start.Run("wait 1; screen; wait 4; screen; call DialogueWindow Hide; wait 1; quit", save, env);
                var second = Start.Run("wait 5; screen; quit", save, env);

                // market_box on the box comes from the edited BoxConfigManager sheet, and
                // WaveConfigManager keeps its data because no file was served for it.
                Assert.Contains("[screen] LoadingWindow/bar 20%", first);
                Assert.Contains("versionText=1.0.1", first);
                Assert.Contains("aircraft_1/box (-3.3, -3.4) market_box", first);
                Assert.Contains("Sheet WaveConfigManager: keeps its current data", first);
                Assert.Contains("PREPARE", first);
                Assert.Contains("[screen] GamePlayWindow shown", first);
                Assert.DoesNotContain("Error", first);

                // The second run uses the same save, so no free drop and no new
                // AircraftDataContainer node show that the profile from the first run was loaded.
                Assert.DoesNotContain("Free drop", second);
                Assert.DoesNotContain("Creating default node: AircraftDataContainer", second);
                Assert.Contains("aircraft_1/box (-3.3, -3.4) box", second);
            }
            finally
            {
                // Runs even when an assertion fails, so the server process never outlives the
                // test.
                server.Kill();
                server.WaitForExit();
            }
        }

        [Fact]
        public void TutorialRunsToTheUpgradeDialogueAndResumesAtTheSavedStep()
        {
            var save = Start.NewSave();
            // The first run stops once the dialogue is hidden, which leaves the tutorial saved
            // partway through.
            var first = Start.Run("wait 5; screen; call DialogueWindow Hide; wait 1; quit", save);
            var second = Start.Run("wait 5; tap 2 -6; wait 1; tap -3.3 -3.4; wait 1; drag -3.3 -3.4 0 1; wait 40; screen; " +
                                   "call DialogueWindow Hide; wait 1; quit", save);

            Assert.Contains("speechBubble=What is it? Let's take a look inside!", first);
            Assert.Contains("[AppsFlyer] event Tutorial_Step_Finished {Step=6}", first);
            Assert.Contains("[Firebase] event Tutorial_Step_Finished {Step=7}", first);

            Assert.DoesNotContain("Free drop", second);
            Assert.DoesNotContain("Tutorial_Step_Finished {Step=7}", second);
            // IndexOf returns -1 for missing text, so this fails if step 8 is never logged or if
            // it is logged before the tap on the box at (-3.3, -3.4).
            Assert.True(second.IndexOf("Tutorial_Step_Finished {Step=8}") > second.IndexOf("> tap -3.3 -3.4"));
            Assert.Contains("speechBubble=Captain, you have an upgrade available!", second);
            Assert.Contains("[AppsFlyer] event Tutorial_Step_Finished {Step=9}", second);
            Assert.Contains("Tutorial completed", second);
            Assert.DoesNotContain("Exception", second);
        }
    }
}
