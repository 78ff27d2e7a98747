/*
 * Board tests drag and tap hangar coordinates from the class summary, then check sprite names and
 * positions, window and analytics messages, and that no exception is logged. Save turns each slot
 * string into an aircraft: the digits give its level and a trailing "f" makes it fight. A "0"
 * leaves that slot empty. The profile's highest level is the largest level present, so Max throws
 * if every slot is empty.
 */
using System;
using System.Linq;
using Xunit;

namespace GalaxyMerge.Tests
{
    /// <summary>
    /// Hangar slots: x -3.3, -1.1, 1.1, 3.3; rows y -3.4, -5.6, -7.8.
    /// </summary>
    public class BoardTests
    {
        // The save the game writes: tutorial done, reward taken; levels by slot ("1f" fights).
        private static string Save(params string[] slots)
        {
            // Indices are assigned before the empty entries are filtered out, so a "0" leaves a
            // gap instead of shifting the aircraft after it. In Save("1","1","2","0","9","9"), the
            // two 9s keep indices 4 and 5.
            var states = slots.Select((s, i) => new { Level = int.Parse(s.TrimEnd('f')), Slot = new { Index = i }, IsFighting = s.EndsWith("f"), Order = i })
                .Where(s => s.Level > 0).ToList();
            return Start.Saved(new
            {
                TutorialDataContainer = new { Completed = true, Step = 100 },
                DailyLoginContainer = new { CurrentDay = 1, CurrentStreak = 1, LastLoginDate = DateTime.Now.ToString() },
                ShopDataContainer = new { Gold = new { Value = "100" }, Gems = new { Value = "50" }, HighestAircraftLevel = states.Max(s => s.Level) },
                AircraftDataContainer = new { AircraftStates = states },
            });
        }

        [Fact]
        public void MergeUnlocksNextLevelThenRateUs()
        {
            // Per the assertions below, the two 9s merge into a 10 at (-1.1, -5.6) and the two 1s
            // merge into a 2 at (-1.1, -3.4). A 2 then moves to the empty slot at (3.3, -7.8). The
            // unlock and rate windows that the new level opens are hidden first, so that the later
            // drags reach the board.
            var output = Start.Run("wait 4; drag -3.3 -3.4 1.1 -3.4; drag -3.3 -5.6 -1.1 -5.6; wait 1; call AircraftUnlockWindow Hide; " +
                                   "call RateUsWindow Hide; drag -3.3 -3.4 -1.1 -3.4; drag 1.1 -3.4 3.3 -7.8; wait 1; screen",
                Save("1", "1", "2", "0", "9", "9"));

            Assert.Contains("[Firebase] event Plane_Unlock {level=10}", output);
            Assert.Contains("[screen] AircraftUnlockWindow shown", output);
            Assert.Contains("[screen] RateUsWindow shown", output);
            // Level 10 is new, so its merge fires the Plane_Unlock event and opens both windows.
            Assert.Contains("aircraft_10/body (-1.1, -5.6)", output);
            Assert.Contains("aircraft_2/body (-1.1, -3.4)", output);
            Assert.Contains("aircraft_2/body (3.3, -7.8)", output);
            // No aircraft_3 ever appears, so the 2 that was moved never merged with the new 2.
            Assert.DoesNotContain("aircraft_3", output);
            Assert.DoesNotContain("Exception", output);
        }

        [Fact]
        public void DropOutsideFightsGhostTapReturns()
        {
            // A drop at (0, 0) is outside the hangar, so the aircraft goes to fight and leaves a
            // ghost in its slot. The second level 1 is then dropped on the ghost, and a tap on the
            // ghost brings the fighter home.
            var output = Start.Run("wait 4; drag -3.3 -3.4 0 0; wait 2; screen; drag -1.1 -3.4 -3.3 -3.4; tap -3.3 -3.4; wait 1; screen",
                Save("1", "1"));
            var screens = output.Split("== screen");

            Assert.Contains("aircraft_1/top_down", screens[1]);
            Assert.Contains("aircraft_1_ghost/body (-3.3, -3.4)", screens[1]);
            // After the tap the fighter is gone from the sky and its body is back in slot (-3.3,
            // -3.4).
            Assert.DoesNotContain("aircraft_1/top_down", screens[2]);
            Assert.Contains("aircraft_1/body (-3.3, -3.4)", screens[2]);
            // Dropping the level 1 on the ghost did not merge it into a level 2.
            Assert.DoesNotContain("aircraft_2", output);
            Assert.DoesNotContain("Exception", output);
        }

        [Fact]
        public void SteeredFighterFiresCombinedDamage()
        {
            // Each drag names a fighter sprite as its source instead of coordinates. The rate
            // window is hidden between the two drags.
            var output = Start.Run("wait 4; call GamePlayWindow OnHideMergerClick; wait 1; key R; drag aircraft_1/top_down 0 1; " +
                                   "call RateUsWindow Hide; drag aircraft_1/top_down 0 1 2.5; screen; wait 1; screen", Save("1f", "1f"));
            var screens = output.Split("== screen");

            // The X2 side message must not appear before the rate window is hidden.
            Assert.DoesNotContain("Side message", output.Remove(output.IndexOf("> call RateUs")));
            Assert.Contains("Side message: X2", output);
            // Two fighters of DPS 10, x2 manual, x0.5 fire rate (alone: 5).
            Assert.Contains("Manual flight: aircraft_1 fires 20 a shot", output);
            // Splitting on the name gives two parts, so the first dump shows exactly one fighter
            // sprite.
            Assert.Equal(2, screens[1].Split("aircraft_1/top_down").Length);
            // Both fight again a second later (a new wave's enemies come in at x up to ±10 and draw them off screen).
            Assert.Equal(3, screens[2].Split("aircraft_1/top_down").Length);
            Assert.DoesNotContain("Exception", output);
        }
    }
}
