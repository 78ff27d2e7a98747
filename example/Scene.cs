/*
 * Builds the whole scene inside EngineHost.BuildScene in three stages: world objects and managers
 * first, then combat objects with their prefabs, then the UI windows. Each stage creates objects
 * with Placeholders.New and writes the private fields a scene file would hold with Set. Prefabs
 * are collected in _prefabs, because FillAll otherwise receives only parentless scene objects.
 * FillAll runs after all three stages, so every value set here is kept and only fields left null
 * get blanks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalaxyMerge.Behaviours;
using GalaxyMerge.Controllers;
using GalaxyMerge.Managers;
using GalaxyMerge.UI;
using GalaxyMerge.Utils;
using GalaxyMerge.View.UI;
using GalaxyMerge.Visuals;
using Swift.Ads;
using SwiftGoogleSheetParser;
using SwiftMerger;
using UnityEngine;
using UnityEngine.UI;
using static GalaxyMerge.Example.Placeholders;

namespace GalaxyMerge.Example
{
    /// <summary>
    /// The game's one scene, built in code: a GameObject per scene behaviour, the prefabs whose structure the
    /// code reads, and scene values. The camera shows x -5.6..5.6, y -10..10: enemies at the top, the
    /// fighting formation above the middle, the hangar (merge board) in the lower half.
    /// </summary>
    public static class Scene
    {
        private const int ENEMY_LAYER = 8;
        private static readonly string[] _enemyKinds = { "small", "medium", "big", "boss" };
        /// <summary>
        /// Filled by Prefab and passed to FillAll alongside the scene roots, so prefab references
        /// get blanks as well.
        /// </summary>
        private static readonly List<GameObject> _prefabs = new List<GameObject>();

        public static void Build()
        {
            EngineHost.BuildScene(() =>
            {
                BuildWorld();
                BuildCombat();
                BuildWindows();
                // Runs last, so every explicit Set above is already in place; Fill touches only
                // null fields.
                FillAll(EngineHost.AllObjects.Where(go => go.transform.parent == null).Concat(_prefabs));
            });
        }

        private static void BuildWorld()
        {
            // An orthographic size of 10 with the camera at z -10 gives the y range -10..10; the
            // width follows the aspect.
            var camera = New<Camera>("Main Camera", null, new Vector3(0f, 0f, -10f));
            camera.gameObject.tag = "MainCamera";
            camera.orthographicSize = 10f;
            // The camera curve rises from 0 to 1 by time 0.2 and falls back to 0 at 1.
            Set(camera.gameObject.AddComponent<CameraBehaviour>(), "curve", Curve(0f, 0f, 0.2f, 1f, 1f, 0f));

            New<GlobalController>("GlobalController");
            New<AnalyticsManager>("AnalyticsManager");
            var ads = New<AdManager>("AdManager");
            // The ad configs are loaded from the Resources folder that Main points at.
            Set(ads, "androidConfig", Resources.Load<AdsConfig>("Ads/AdsConfigAndroid"));
            Set(ads, "androidProConfig", Resources.Load<AdsConfig>("Ads/AdsConfigAndroidPro"));
            Set(ads, "iosConfig", Resources.Load<AdsConfig>("Ads/AdsConfigIos"));
            New<MusicManager>("MusicManager");
            // SoundManager gets a single named clip, goldLogin.
            Set(New<SoundManager>("SoundManager"), "_sounds", new[] { Named<AudioClip>("goldLogin") });
            foreach (var type in new[]
                     {
                         typeof(ShopManager), typeof(BoosterController), typeof(GoldEarningController), typeof(NotificationController),
                         typeof(IngameAssistLogic), typeof(DamageBoosterManager), typeof(WaveController), typeof(SpecialOfferController),
                         typeof(SideBarMessage), typeof(DebugDamageInfo)
                     })
            {
                // Each of these gets only its own component, named after its type; its references
                // come from FillAll.
                New(type.Name, null, true, type);
            }

            // The game screen's special offer entry: its label shows while the controller's object is active.
            New<TMPro.TextMeshPro>("specialOfferButton", UnityEngine.Object.FindObjectOfType<SpecialOfferController>().transform,
                new Vector3(4.5f, 8.5f)).text = "Special offer";

            // Each range gives a Min and Max per dropped text: speed 1.5 to 3, duration 0.8 to 1.2
            // s.
            var texts = New<TextDropController>("TextDropController");
            Set(texts, "_velocityRange", new RandomFloat { Min = 1.5f, Max = 3f });
            // Drag is kept per frame; the alpha curve is read at the share of time left (1 = just dropped).
            Set(texts, "_dragRange", new RandomFloat { Min = 0.9f, Max = 0.95f });
            Set(texts, "_durationRange", new RandomFloat { Min = 0.8f, Max = 1.2f });
            // The alpha curve runs 0 at time 0, 1 from 0.3 on, so by the existing rule a text is
            // fully visible for most of its life and fades only near its end.
            Set(texts, "_alphaCurve", Curve(0f, 0f, 0.3f, 1f, 1f, 1f));

            // Parallax sits at z 10, behind the world objects at z 0 as seen from the camera at z
            // -10.
            var parallax = New<Parallax>("Parallax", null, new Vector3(0f, 0f, 10f));
            // Its two layers are plain child transforms, and its zone sprites are named planets_1
            // to planets_3.
            Set(parallax, "_layers", new[] { New("stars_far", parallax.transform).transform, New("stars_near", parallax.transform).transform });
            Set(parallax, "_zonePlanets", new[] { Named<Sprite>("planets_1"), Named<Sprite>("planets_2"), Named<Sprite>("planets_3") });

            // The wave wheel shows the current wave with three before and three after it.
            var wheel = New<ProgressWheel>("ProgressWheel", null, new Vector3(4.8f, 2f));
            Set(wheel, "_amount", 7);
            Set(wheel, "_gap", 0.6f);
            Set(wheel, "_alphaCurve", Curve(0f, 0f, 0.5f, 1f, 1f, 0f));
            // The item template is a live child of the wheel.
            Set(wheel, "_itemPrefab", New<ProgressWheelItem>("wave", wheel.transform));

            // The hangar: a 4x3 board; hiding it for manual flight slides it down.
            var hangar = New<SlotController>("Hangar");
            // Slot i sits in column i % 4 and row i / 4. For slot_6 (i = 5): x = -3.3 + 1 * 2.2 =
            // -1.1, y = -3.4 - 1 * 2.2 = -5.6. The rows lie at y -3.4, -5.6 and -7.8.
            for (var i = 0; i < 12; i++)
            {
                New<AircraftSlotBehaviour>("slot_" + (i + 1), hangar.transform, new Vector3(-3.3f + i % 4 * 2.2f, -3.4f - i / 4 * 2.2f));
            }

            Set(New<ManualFlightController>("ManualFlightController"), "_mergeArea", hangar.transform);

            // Four trigger boxes on one object frame the view just outside its edges: y 11..15
            // above, -15..-11 below, and x 6..10 and -10..-6 at the sides.
            var destroyer = New<ProjectileDestroyer>("ProjectileDestroyer").gameObject;
            foreach (var (center, size) in new[] { (new Vector2(0f, 13f), new Vector2(30f, 4f)), (new Vector2(0f, -13f), new Vector2(30f, 4f)),
                         (new Vector2(-8f, 0f), new Vector2(4f, 30f)), (new Vector2(8f, 0f), new Vector2(4f, 30f)) })
            {
                var box = destroyer.AddComponent<BoxCollider2D>();
                box.isTrigger = true;
                box.offset = center;
                box.size = size;
            }
        }

        private static void BuildCombat()
        {
            var formation = New<AircraftSlotArrangement>("Formation");
            // Formation slots form two rows of four, at x -3, -1, 1, 3 and y 2.5 then 1. Rank
            // follows creation order, 0 to 7.
            for (var i = 0; i < 8; i++)
            {
                New<AircraftSlotBehaviour>("formation_" + (i + 1), formation.transform, new Vector3(-3f + i % 4 * 2f, 2.5f - i / 4 * 1.5f)).Rank = i;
            }

            // Pattern n places n enemies across the top.
            var slots = New("EnemySlots").transform;
            // pattern_n holds n slots spread evenly from x -3.6 to 3.6, alternating between y 7.2
            // and 6.4; a single slot sits at x 0. For n = 3 the slots are at x -3.6, 0 and 3.6.
            var patterns = new EnemySlotPattern[5];
            for (var n = 1; n <= patterns.Length; n++)
            {
                var pattern = patterns[n - 1] = New<EnemySlotPattern>("pattern_" + n, slots);
                pattern.Slots = Enumerable.Range(0, n).Select(i => New<EnemySlot>("enemy_slot_" + (i + 1), pattern.transform,
                    new Vector3(n == 1 ? 0f : -3.6f + 7.2f * i / (n - 1), 7.2f - i % 2 * 0.8f))).ToArray();
            }

            var enemies = New<EnemyController>("EnemyController");
            // Collider radius grows with kind index: small 0.5, medium 0.75, big 1.0, boss 1.25.
            Set(enemies, "_prefabs", _enemyKinds.Select((kind, i) => Enemy(kind, 0.5f + 0.25f * i)).ToList());
            Set(enemies, "_slotPatterns", patterns);
            // Each controller gets a one-item prefab list. Player bullets have solid colliders and
            // enemy bullets have triggers.
            Set(New<ProjectileController>("ProjectileController"), "_prefabs",
                new List<ProjectileBehaviour> { Projectile<ProjectileBehaviour>("bullet", 0.1f, false) });
            Set(New<EnemyProjectileController>("EnemyProjectileController"), "_prefabs",
                new List<EnemyProjectileBehaviour> { Projectile<EnemyProjectileBehaviour>("enemy_bullet", 0.15f, true) });

            // Enemy skins are loaded by name through the Prefabs asset loader, so they are resources.
            var visuals = New<EnemyVisualController>("EnemyVisualController");
            // Each of the two stages registers skins named small_1 to boss_1, then small_2 to
            // boss_2, under Prefabs/, plus a pattern that names them.
            for (var stage = 1; stage <= 2; stage++)
            {
                foreach (var kind in _enemyKinds)
                {
                    var skin = Prefab(kind + "_" + stage);
                    // Each skin's sprite is named after the skin.
                    skin.AddComponent<SpriteRenderer>().sprite = Named<Sprite>(skin.name);
                    skin.AddComponent<EnemyVisualBehaviour>();
                    EngineHost.RegisterResource("Prefabs/" + skin.name, skin);
                }

                visuals.EnemyVisualPatterns.Add(new EnemyVisualPattern
                    { Small = "small_" + stage, Medium = "medium_" + stage, Big = "big_" + stage, Boss = "boss_" + stage });
            }

            var aircraft = New<AircraftController>("AircraftController");
            // MergeController shares the AircraftController's object.
            aircraft.gameObject.AddComponent<MergeController>();
            // Levels 1 to 15 each get a prefab, aircraft_1 to aircraft_15, in level order.
            Set(aircraft, "_prefabs", Enumerable.Range(1, 15).Select(Aircraft).ToList());
            Set(aircraft, "_formation", formation);

            // After the aircraft controller: listeners are prepared in scene order, and a resumed tutorial
            // step looks for the restored aircraft.
            var tutorial = New<TutorialController>("TutorialController");
            // The finger starts visible and the arrow starts inactive; both are children of the
            // tutorial object.
            var finger = New<SpriteRenderer>("finger", tutorial.transform);
            finger.sprite = Named<Sprite>("finger");
            var arrow = New("arrow", tutorial.transform, false, typeof(SpriteRenderer));
            arrow.GetComponent<SpriteRenderer>().sprite = Named<Sprite>("arrow");
            Set(tutorial, "_finger", finger.transform);
            Set(tutorial, "_fingerSprite", finger);
            Set(tutorial, "_arrow", arrow.transform);
        }

        private static void BuildWindows()
        {
            // The UI root has a RectTransform, so each window created under it gets one too,
            // because New adds it for a RectTransform parent.
            var ui = New("UI", null, true, typeof(RectTransform), typeof(WindowsManager)).transform;
            // Creates one object per concrete Window subclass in the Window assembly, named after
            // its type. Only LoadingWindow starts active.
            var windows = typeof(Window).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(Window)) && !t.IsAbstract)
                .ToDictionary(t => t, t => (Window)New(t.Name, ui, t == typeof(LoadingWindow), t).GetComponent(t));

            New<CurrencyPanel>("CurrencyPanel", windows[typeof(GamePlayWindow)].transform);
            New<ProgressBarOffline>("OfflineBar", windows[typeof(OfflineEarningsWindow)].transform);

            var upgrades = (UpgradesWindow)windows[typeof(UpgradesWindow)];
            // The upgrade window's two panels are set through public properties, and each gets a
            // shop list under it.
            upgrades.AircraftShopWindowPanel = New<AircraftShopWindowPanel>("AircraftShopWindowPanel", upgrades.transform);
            var aircraftItem = ShopList<AircraftShopItem>(upgrades.AircraftShopWindowPanel, upgrades.AircraftShopWindowPanel.transform,
                typeof(GemPurchaseMethod), typeof(AircraftGoldPurchaseMethod));
            // On the aircraft item template, the gold purchase method is linked to the gem
            // purchase method that shares the item.
            Set(aircraftItem.GetComponentInChildren<AircraftGoldPurchaseMethod>(true), "_gemMethod", aircraftItem.GetComponentInChildren<GemPurchaseMethod>(true));
            upgrades.UpgradeShopWindowPanel = New<UpgradeShopWindowPanel>("UpgradeShopWindowPanel", upgrades.transform);
            ShopList<UpgradeShopItem>(upgrades.UpgradeShopWindowPanel, upgrades.UpgradeShopWindowPanel.transform, typeof(UpgradeGoldPurchaseMethod));

            var inapps = windows[typeof(InappShopWindowPanel)];
            // The inapp and timewarp lists put their content under a ScrollRect child instead of
            // directly under the panel.
            var inappItem = ShopList<InappShopItem>(inapps, New<ScrollRect>("scroll", inapps.transform).transform, typeof(InappRealPurchaseMethod));
            // The value and profit labels sit in the blocks the card hides; card and buy button show one store price.
            foreach (var block in new[] { "value", "profit" })
            {
                var go = New(block + "Go", inappItem.transform);
                Set(inappItem, "_" + block + "Go", go);
                Set(inappItem, "_" + block + "Text", New<TMPro.TextMeshProUGUI>(block + "Text", go.transform));
            }

            var storePrice = New<TMPro.TextMeshProUGUI>("priceText", inappItem.transform);
            Set(inappItem, "_priceText", storePrice);
            Set(inappItem.GetComponentInChildren<InappRealPurchaseMethod>(true), "_priceText", storePrice);
            var offerBanner = New<TMPro.TextMeshProUGUI>("specialOfferBanner", inapps.transform);
            offerBanner.text = "Special offer";
            Set(inapps, "_specialOffer", offerBanner.gameObject);
            // Container size used while the special-offer banner is shown.
            Set(inapps, "_containerSizeWithOffer", 1650f);
            New<InfiniteScrollList>("InfiniteScrollList", inapps.transform);
            var timewarps = windows[typeof(TimewarpShopWindowPanel)];
            ShopList<TimewarpShopItem>(timewarps, New<ScrollRect>("scroll", timewarps.transform).transform, typeof(TimewarpGemPurchaseMethod));
            // Daily login items have no purchase methods.
            var daily = ShopList<DailyLoginItem>(windows[typeof(DailyLoginWindowPanel)], windows[typeof(DailyLoginWindowPanel)].transform);
            // The day marks (claimed, claimable) carry sprites so that the screen shows them.
            foreach (var mark in new[] { "recievedImage", "availableImage" })
            {
                var image = New<Image>(mark, daily.transform);
                image.sprite = Named<Sprite>(mark.Replace("Image", ""));
                Set(daily, "_" + mark, image);
            }

            // The rate-us star prefab carries its Star on the first child, as RateUsWindow reads it.
            var rateUs = windows[typeof(RateUsWindow)];
            var starPrefab = Prefab("star");
            // The star button is the prefab's only child, and so also its first.
            var star = New("star_button", starPrefab.transform, true, typeof(Image), typeof(Star)).GetComponent<Star>();
            star.StarImage = star.GetComponent<Image>();
            star.EmptyStar = Named<Sprite>("star_empty");
            star.FullStar = Named<Sprite>("star_full");
            Set(rateUs, "_starPrefab", starPrefab);

            // The reset button counts ten presses on this slider.
            var reset = New<Slider>("resetSlider", windows[typeof(SettingsWindow)].transform);
            reset.maxValue = 10f;
            Set(windows[typeof(SettingsWindow)], "_resetSlider", reset);

            var download = New<DownloadButton>("DownloadButton", windows[typeof(DebugWindow)].transform);
            // Loads the DownloadableObject stored at Resources/Configs under the
            // GlobalConfigManager name.
            Set(download, "_downloadable", Resources.Load<DownloadableObject>("Configs/" + nameof(GlobalConfigManager)));
        }

        private static GameObject Prefab(string name)
        {
            // Every prefab made here is recorded for the final fill.
            var prefab = EngineHost.CreatePrefab(name);
            _prefabs.Add(prefab);
            return prefab;
        }

        // A shop list: the item template (with its purchase methods as children) and the container.
        private static T ShopList<T>(Component shop, Transform containerParent, params Type[] purchaseMethods) where T : Component
        {
            // The item template is a child of the shop, named after its type, and each purchase
            // method is a child object of it. The container is a new RectTransform named content
            // under containerParent, which is either the shop itself or a scroll child.
            var item = New<T>(typeof(T).Name, shop.transform);
            foreach (var method in purchaseMethods)
            {
                New(method.Name, item.transform, true, method);
            }

            Set(shop, "_itemPrefab", item);
            Set(shop, "_container", (RectTransform)New("content", containerParent, true, typeof(RectTransform)).transform);
            return item;
        }

        // Levels 1-5 fire one gun, higher levels two side by side; the box and its opening effect sit on top.
        private static AircraftBehaviour Aircraft(int level)
        {
            // Sprites are named aircraft_N, aircraft_N_top and aircraft_N_small; the locked sprite
            // is shared by every level.
            var id = "aircraft_" + level;
            var root = Prefab(id);
            root.AddComponent<Rigidbody2D>();
            var trigger = root.AddComponent<CircleCollider2D>();
            trigger.isTrigger = true;
            trigger.radius = 0.6f;
            var body = New<SpriteRenderer>("body", root.transform);
            body.sprite = Named<Sprite>(id);
            var topDown = New<SpriteRenderer>("top_down", root.transform);
            topDown.sprite = Named<Sprite>(id + "_top");
            // The flame hangs 0.6 below the top-down sprite, so it moves with it.
            var flame = New("flame", topDown.transform, true, typeof(SpriteRenderer), typeof(ParticleSystem), typeof(FireFlickering));
            flame.transform.localPosition = new Vector3(0f, -0.6f);
            flame.GetComponent<SpriteRenderer>().sprite = Named<Sprite>("flame");
            var box = New<SpriteRenderer>("box", root.transform);
            // The opening effect starts inactive.
            var boxOpen = New("box_open", root.transform, false, typeof(ParticleSystem), typeof(Effect));
            // Level 6 and up get guns at x -0.3 and 0.3, both 0.6 above centre.
            foreach (var x in level <= 5 ? new[] { 0f } : new[] { -0.3f, 0.3f })
            {
                New<GunBehaviour>("gun", root.transform, new Vector3(x, 0.6f));
            }

            // AircraftBehaviour is added after its children exist, and its references are set
            // explicitly before FillAll runs.
            var aircraft = root.AddComponent<AircraftBehaviour>();
            Set(aircraft, "_mainSpriteRenderer", body);
            Set(aircraft, "_topDownSpriteRenderer", topDown);
            Set(aircraft, "_boxSpriteGo", box.gameObject);
            Set(aircraft, "_boxSpriteRenderer", box);
            Set(aircraft, "_boxOpenEffect", boxOpen.GetComponent<Effect>());
            Set(aircraft, "_bigSprite", body.sprite);
            Set(aircraft, "_smallSprite", Named<Sprite>(id + "_small"));
            Set(aircraft, "_lockedSprite", Named<Sprite>("aircraft_locked"));
            Set(aircraft, "_topDownSprite", topDown.sprite);
            Set(aircraft, "_animator", root.AddComponent<Animator>());
            return aircraft;
        }

        private static EnemyBehaviour Enemy(string id, float radius)
        {
            var root = Prefab(id);
            // Every enemy root is put on layer 8.
            root.layer = ENEMY_LAYER;
            root.AddComponent<Rigidbody2D>();
            root.AddComponent<CircleCollider2D>().radius = radius;
            return root.AddComponent<EnemyBehaviour>();
        }

        /// <summary>
        /// The trigger flag decides whether the bullet's collider is a trigger, and the sprite is
        /// named after the id.
        /// </summary>
        private static T Projectile<T>(string id, float radius, bool trigger) where T : Component
        {
            var root = Prefab(id);
            root.AddComponent<Rigidbody2D>();
            var collider = root.AddComponent<CircleCollider2D>();
            collider.radius = radius;
            collider.isTrigger = trigger;
            root.AddComponent<SpriteRenderer>().sprite = Named<Sprite>(id);
            return root.AddComponent<T>();
        }
    }
}
