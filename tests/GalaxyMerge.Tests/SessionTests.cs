/*
 * Session tests run the game on JSON profiles and check offline earnings, the daily login, free
 * drops, the settings window and the rate-us window. Several of them run twice on the same save,
 * so the second run checks what the first one saved. Save starts every profile with 0 gold and 50
 * gems. Each optional part must begin with a comma, because it is spliced into the JSON text.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace GalaxyMerge.Tests
{
    public class SessionTests
    {
        /// <summary>
        /// Prefix for calling one settings window handler after another.
        /// </summary>
        private const string S = "; call SettingsWindow ";

        private static string Save(string aircraft = "", string shop = "", string nodes = "") =>
            Start.Saved($"{{TutorialDataContainer:{{Completed:true}},ShopDataContainer:{{Gold:{{Value:'0'}},Gems:{{Value:'50'}},HighestAircraftLevel:1{shop}}},AircraftDataContainer:{{AircraftStates:[{aircraft}]}}{nodes}}}");

        /// <summary>
        /// Repeats a script part n times.
        /// </summary>
        private static string Times(string line, int n) => string.Concat(Enumerable.Repeat(line, n));

        /// <summary>
        /// Counts how often part occurs: splitting on it gives one more piece than there are
        /// matches.
        /// </summary>
        private static int N(string text, string part) => text.Split(part).Length - 1;

        [Fact]
        public void OfflineEarnings()
        {
            // The damage booster ran out while the player was away: it doubles nothing.
            var save = Save("{Level:1,Slot:{},IsFighting:true}", $",LastSessionTime:'{DateTime.Now.AddHours(-5)}'",
                $",BoosterDataContainer:{{ActiveBoosters:[{{Id:'damage',ActivationTime:'{DateTime.Now.AddHours(-5)}'}}]}}");
            // After 5 h away the earnings show 72,0K. Doubling for gems costs 2 of the 50 gems,
            // and the ad doubling brings the total to 144,0K. The quit saves the result.
            var away = Start.Run("wait 5; screen; call OfflineEarningsWindow OnDoubleForGemsClick; call OfflineEarningsWindow OnDoubleForAdClick; wait 2; screen; quit", save);
            var back = Start.Run("wait 3; screen", save);
            Assert.Matches("(?s)Text=72,0K.*gemText=48 .*Text=144,0K", away);
            // Once collected, the earnings window does not open again on the next start.
            Assert.DoesNotContain("OfflineEarningsWindow", back);
            Assert.Contains("goldText=144", back);
        }

        [Fact]
        public void DailyLogin()
        {
            // Yesterday was the last login, so day 3 is due today.
            var save = Save(nodes: $",DailyLoginContainer:{{CurrentDay:3,CurrentStreak:2,LastLoginDate:'{DateTime.Now.AddDays(-1)}'}}");
            var first = Start.Run("wait 3" + Times("; call DailyLoginWindowPanel OnClaimClick", 2) + "; screen", save);
            // Key D opens the daily window again, where day 3 must now show as received.
            var again = Start.Run("wait 3; key D; screen", save);
            Assert.Contains("title=Day 3", first);
            // Two claim clicks still give only one claim.
            Assert.Equal(1, N(first, "claimed"));
            Assert.Contains("recieved  dayText=Day 3", again);
        }

        [Fact]
        public void FreeDrop()
        {
            // Ten level 3 aircraft fill slots 0 to 9.
            var board = string.Join(",", Enumerable.Range(0, 10).Select(i => $"{{Level:3,Slot:{{Index:{i}}}}}"));
            var output = Start.Run("wait 30; screen; wait 35; screen", Save(board, ",HighestAircraftLevel:3"));
            // The 65 s run is expected to give two free drops, and three level 1 box sprites
            // appear in the dumps.
            Assert.Equal(2, N(output, "Free drop"));
            Assert.Equal(3, N(output, "aircraft_1/box"));
        }

        [Fact]
        public void Settings()
        {
            var save = Save(shop: ",Gold:{Value:'5000'}");
            // Music and sound are turned off before the login sound plays, so that sound must not
            // be heard.
            var first = Start.Run("wait 3" + S + "ToggleMusic" + S + "ToggleSound; call SoundManager PlaySound goldLogin" + S + "AddCheatNum 200" + S + "AddCheatNum 59" +
                S + "OnContactClick" + S + "OnDevelopersClick" + S + "Show" + Times(S + "OnRestartClick", 10), save);
            // The second run starts from what the first one saved.
            var next = Start.Run("wait 1; screen; wait 3" + S + "Show" + Times(S + "OnRestartClick", 9) + "; screen", save);
            Assert.DoesNotContain("once goldLogin", first);
            Assert.Matches("(?s)mailto:.*CreditsWindow shown.*Quit", first);
            Assert.Matches("(?s)DEVELOPMENT.*idealDPS.*goldText=100 .*=9  soundSlider=0  musicSlider=0", next);
        }

        [Fact]
        public void RateUs()
        {
            var save = Save();
            var output = Start.Run("wait 3; key R; call RateUsWindow OnVoteButton; call RateUsWindow OnStarPress 1; screen; call RateUsWindow OnVoteButton; key R; call RateUsWindow OnStarPress 3; call RateUsWindow OnVoteButton; quit", save);
            // Two full stars and then an empty one at the dump show the one-star press, and the
            // three-star vote ends with Selected=2.
            Assert.Matches("(?s)(full  star_button:star_){2}empty.*Selected=2}", output);
            // The store page opens only once.
            Assert.Equal(1, N(output, "OpenURL market"));
            // The rated flag is written to PlayerPrefs.json.
            Assert.Matches(@"RatedApp\W+true", File.ReadAllText(save + "/PlayerPrefs.json"));
        }
    }
}
