/*
 * Checks purchases and boosters in two ways. Scripts run the game on a saved profile, and their
 * logs are checked for given text. In-process calls work on components made with Add. Saved builds
 * a relaxed JSON profile, with unquoted keys, that always marks the tutorial done. Paid creates
 * the analytics, shop and global controller components that a purchase needs, then makes the store
 * answer "paid" only for the duration of the given action. Scripts that buy without Paid are
 * expected to log "not paid".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalaxyMerge.Controllers;
using GalaxyMerge.Managers;
using GalaxyMerge.Profile;
using GalaxyMerge.View.UI;
using Swift.Purchaser;
using TMPro;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace GalaxyMerge.Tests
{
    [Collection("Game")]
    public class InappAndBoosterTests : GameTest
    {
        /// <summary>
        /// One level 1 fighter.
        /// </summary>
        private const string Fighter = "AircraftDataContainer:{AircraftStates:[{Level:1,Slot:{},IsFighting:true}]}";
        /// <summary>
        /// The last session is an hour back, so the run opens with offline earnings. The
        /// SpecialOffer script hides that window first.
        /// </summary>
        private static readonly string Away = "ShopDataContainer:{Gold:{Value:'100'},Gems:{Value:'2'},HighestAircraftLevel:1,LastSessionTime:'" + DateTime.Now.AddHours(-1) + "'}";

        private static string Run(string script, string save, params string[] parts)
        {
            // Every script first waits 3 s, then every expected part must appear somewhere in the
            // log.
            var run = Start.Run("wait 3; " + script, save);
            Array.ForEach(parts, p => Assert.Contains(p, run));
            return run;
        }

        private static string Saved(params string[] nodes) => Start.Saved("{" + string.Join(",", nodes.Prepend("TutorialDataContainer:{Completed:true}")) + "}");

        private void Paid(Action buy)
        {
            // The tuple is thrown away. Only the creation of the three components matters.
            _ = (Add<AnalyticsManager>(), Add<ShopManager>(), Add<GlobalController>());
            SwiftPurchaser.TestAnswerPaid = true;
            // The finally resets the flag even if the buy throws, so later tests see unpaid
            // answers again.
            try { buy(); } finally { SwiftPurchaser.TestAnswerPaid = false; }
        }

        [Fact]
        public void InappShop()
        {
            // None of these buys is paid, so the gem count stays as loaded. The two calls to
            // handlers that do not exist are only logged.
            Run("call GamePlayWindow OnIAPClick; call InappShopItem[0] OnBuyClick; call InappShopItem[3] OnBuyClick; call SpecialOfferWindow OnPurchaseCompleted; "
                + "call ShopManager set_Gems 999; screen", Saved(), "+20%  priceText=$4.99", "specialOfferBanner", "no_ads for $2.99: not paid", "gemText=50 ",
                "has no handler OnPurchaseCompleted", "has no handler set_Gems");
            // Both products are charged through the real purchase method while the store answers
            // "paid".
            Paid(() => new[] { "gems_small", "no_ads" }.ToList().ForEach(id => Add<InappRealPurchaseMethod>().Charge(InappConfigManager.Instance.GetById(id), null)));
            // gems_small must bring the gems to 100, and no_ads must turn ads off.
            Assert.True(ShopManager.Instance.Gems == 100 && AdsData.Data.adsDisabled);
        }

        [Fact]
        public void SpecialOffer()
        {
            // The total gold saved in the profile feeds the offer's gold amount, which is expected
            // to read 3,1M.
            Run("call OfflineEarningsWindow Hide; wait 2; screen; call SpecialOfferWindow OnBuyClick", Saved(Fighter, Away, "TotalGoldDataContainer:{TotalGold:{Value:'300000'}}"), "3,1M  priceText=$4.99  priceBeforeDiscount=$19.96", "special_offer_1 for $4.99: not paid");
            var entry = Add<SpecialOfferController>();
            var offer = Add<SpecialOfferWindow>();
            // Wires the window's three text fields so that Show has somewhere to write.
            foreach (var f in new[] { "_goldText", "_priceText", "_priceBeforeDiscount" }) Wire(offer, f, Add<TextMeshProUGUI>());
            Paid(() => { offer.Show(); offer.OnBuyClick(); });
            // The paid offer must grant gems, gold and no-ads, and hide the offer's entry point.
            Assert.True(ShopManager.Instance.Gems == 250 && ShopManager.Instance.Gold == 2000100 && AdsData.Data.adsDisabled && !entry.gameObject.activeSelf);
        }

        [Fact]
        public void DamageBooster()
        {
            // The same save is used by both runs, so the second run starts from what the first one
            // bought and saved on quit.
            var save = Saved(Fighter, Away);
            // With 2 gems, the gem buy still goes through, and the ad buy adds to it.
            Run("call DamageBoosterWindow Show; call DamageBoosterWindow OnBuyForGemsClick; call DamageBoosterWindow OnBuyForAdClick; wait 2; screen; quit", save, "=2  secondMultiplierText=3  damageBar 23%", "gemText=2 ", "aircraft_1 DPS 20,");
            // After 32 s the booster has run out and the fighter's DPS is back to 10.
            Run("wait 32", save, "booster: x2", "aircraft_1 DPS 10,");
            // Closed during the time animation: the bought time is added in full.
            Run("call DamageBoosterWindow Show; call DamageBoosterWindow OnBuyForGemsClick; call DamageBoosterWindow Hide; wait 2; call DamageBoosterWindow Show; screen",
                Saved(Fighter, "ShopDataContainer:{Gold:{Value:'100'},Gems:{Value:'3'},HighestAircraftLevel:1}"), "damageBar 98%", "gemText=0 ");
        }

        [Fact]
        public void Boosters()
        {
            var save = Saved(Fighter);
            // After the daily reward, the script taps a 6 × 4 grid of points to catch any floating
            // booster that spawns while it waits.
            var run = Run("call DailyLoginWindowPanel OnClaimClick; call DailyRewardWindow Hide; call DailyLoginWindowPanel Hide; wait 31" + string.Concat(from x in "-2 -1.2 -0.4 0.4 1.2 2".Split() from y in "0.8 1.6 2.4 3.2".Split() select $"; tap {x} {y}") + "; quit", save, "activated: Damage", "Booster_Name=Damage", "aircraft_1 DPS 20,");
            // Three parts means exactly two activations.
            Assert.Equal(3, run.Split("Booster activated").Length);
            // Runs 62 s on the saved profile until the damage booster expires.
            Run("wait 62", save, "expired: Damage");
        }

        // A floating booster is one of the spawnable rows at random: in time each row floats, the gold discount too.
        [Fact]
        public void EveryBoosterFloats()
        {
            // Each pass moves the clock 31 s and lets the controller spawn. The loop stops once
            // every configured row has floated, or after 400 passes.
            var controller = Add<BoosterController>();
            var rows = BoosterConfigManager.Instance.Items.Select(config => "FloatingBooster_" + config.Id).ToHashSet();
            var floated = new HashSet<string>();
            for (var i = 0; i < 400 && !floated.IsSupersetOf(rows); i++)
            {
                EngineHost.Step(31f);
                controller.DoUpdate();
                // Collects every sprite name on screen, not only booster sprites. That is why the
                // final check is a superset check rather than an equality.
                floated.UnionWith(Object.FindObjectsOfType<SpriteRenderer>().Select(renderer => renderer.name));
            }
            // Spawning is turned off and one more update runs before the check.
            controller.CanSpawnBooster = false;
            controller.DoUpdate();
            Assert.Superset(rows, floated);
        }
    }
}
