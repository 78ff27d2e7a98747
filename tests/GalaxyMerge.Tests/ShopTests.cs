/*
 * Shop tests open the shop on a saved profile, press buy buttons on its cards, and check the
 * screen dumps and the log. Save marks a free upgrade as due, with a last free upgrade in 2000.
 * Each aircraft string is "level:fighting": only its first character is read as the level, so
 * levels are one digit, and a trailing '1' makes the aircraft fight. Run rewrites each "XItem[n]"
 * into a call to that card's buy handler and ends with a screen dump. Has checks for every given
 * part and for the absence of "Exception".
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace GalaxyMerge.Tests
{
    public class ShopTests
    {
        // Saved profile: tutorial done, free upgrade due, aircraft "level:fighting" in slots 0...
        private static string Save(int gold, int gems, int top, params string[] aircraft) => Start.Saved(new
        {
            TutorialDataContainer = new { Completed = true, Step = 100 },
            ShopDataContainer = new { Gold = new { Value = gold + "" }, Gems = new { Value = gems + "" }, HighestAircraftLevel = top, LastFreeUpgradeTime = "2000-01-01" },
            AircraftDataContainer = new { AircraftPrices = new int[0], AircraftStates = aircraft.Select((a, i) =>
                new { Level = a[0] - '0', Slot = new { Index = i }, IsFighting = a.EndsWith('1') }) },
        });

        // Opens the shop; "XItem[n]" presses the n-th card's buy button.
        private static string Run(string script, string save) =>
            Start.Run("wait 3; call GamePlayWindow OnShopClick; " + Regex.Replace(script, @"\w+Item\[\d\]", "call $0 OnBuyClick") + "; screen", save);

        private static void Has(string o, params string[] parts)
        {
            Assert.All(parts, p => Assert.Contains(p, o));
            Assert.DoesNotContain("Exception", o);
        }

        [Fact]
        public void AircraftShop()
        {
            // Starts with 1000 gold, 10 gems and a top level of 5.
            var o = Run("AircraftShopItem[0]; screen; call FreeUpgradeWindow Hide; AircraftShopItem[0]; AircraftShopItem[1]; AircraftShopItem[4]; "
                + "call UpgradesWindow ShowUpgradesShop; UpgradeShopItem[4]; call UpgradesWindow ShowAircraftShop", Save(1000, 10, 5));

            // After the buys, gold is 660 and gems are 8, and a bought box lands in slot (-1.1,
            // -3.4).
            Has(o, "???  levelText=Level 6", "FreeUpgradeWindow shown", "priceText=120  icon:aircraft_1_small", "level 2 with GemPurchaseMethod",
                "priceText=137  icon:aircraft_1_small", "goldText=660  gemText=8", "aircraft_1/box (-1.1, -3.4) market_box");
            // The level 5 card is never bought.
            Assert.DoesNotContain("bought: level 5", o);
        }

        [Fact]
        public void FreeUpgradeWindow()
        {
            // With only 1 gem, the gem upgrade does not go through and gems stay at 1. The ad
            // upgrade turns the level 1 box into a level 3.
            var o = Run("AircraftShopItem[0]; call FreeUpgradeWindow OnUpgradeForGemsClick; call FreeUpgradeWindow OnUpgradeForAdClick; "
                + "call FreeUpgradeWindow Hide", Save(1000, 1, 5));

            Has(o, "gemText=1 ", "Rewarded at FreePlaneUpgrade: watched", "aircraft_3/box (-3.3, -3.4) market_box");
            Assert.DoesNotContain("aircraft_1/box", o);
        }

        [Fact]
        public void Upgrades()
        {
            // Twelve damage upgrades are pressed in all, with 200000 gold and one level 3 fighter.
            var o = Run("call UpgradesWindow ShowUpgradesShop; UpgradeShopItem[0]; screen; " + string.Join("; ", Enumerable.Repeat("UpgradeShopItem[0]", 11))
                + "; screen; call UpgradesWindow Hide; call TimewarpShopWindowPanel Show", Save(200000, 0, 3, "3:1"));

            Has(o, "priceText=100  icon:upgrade  nameText=Damage  levelText=Lv 1/11", "Upgrade_Name=Damage, level=1",
                "Lv 11/11  currentMultiplierText=+100%  nextMultiplierText=MAX", "valueText=288K");
            // The level ends at 11 of 11, so the twelfth press does not buy a level 12.
            Assert.DoesNotContain("Damage level 12", o);
        }

        [Fact]
        public void Timewarp()
        {
            // The first dump is taken with no fighter, so there is no income. Dragging the
            // aircraft to (0, 3) makes it fight, after which the timewarp card shows 36K.
            var o = Run("call UpgradesWindow Hide; call TimewarpShopWindowPanel Show; screen; call TimewarpShopWindowPanel Hide; drag -3.3 -3.4 0 3; "
                + "call TimewarpShopWindowPanel Show; TimewarpShopItem[0]; TimewarpShopItem[2]", Save(0, 20, 1, "1:0"));

            Has(o, "valueText=NO INCOME  priceText=5  button:off", "valueText=36K  priceText=5", "goldText=36K  gemText=15");
            // Only one of the two timewarp buys goes through, leaving 15 gems.
            Assert.Single(o.Split("Timewarp was bought").Skip(1));
        }
    }
}
