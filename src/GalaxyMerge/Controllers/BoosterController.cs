/*
 * Runs timed boosters. Init restores the unexpired ones from BoosterData, DoUpdate counts their
 * active seconds each frame and drops the expired ones, and SaveProfile writes their activation
 * times back. While CanSpawnBooster is true, a floating booster sprite also appears at a random
 * spot every BoosterSpawnFrequency seconds; tapping it before BoosterFloatingDuration runs out
 * activates its config. Every activation, restart or expiry ends in RefreshAircraftStats so that
 * fighting aircraft take the new values. _activeBoosters mirrors BoosterData.Data.ActiveBoosters
 * by config, and times are stored as DateTime strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalaxyMerge.Behaviours;
using GalaxyMerge.Configs;
using GalaxyMerge.Managers;
using GalaxyMerge.Profile;
using GalaxyMerge.Utils;
using GalaxyMerge.View.UI;
using UnityEngine;

namespace GalaxyMerge.Controllers
{
    public class BoosterController : SingletonBehaviour<BoosterController>, IGlobalControllerListener
    {
        /// <summary>
        /// The spawn box is the centre plus or minus the spread on each axis; with these defaults,
        /// x falls in [-2, 2] and y in [1, 3].
        /// </summary>
        [SerializeField] private Vector2 _spawnCenter = new Vector2(0f, 2f);
        [SerializeField] private Vector2 _spawnSpread = new Vector2(2f, 1f);
        /// <summary>
        /// This world-unit radius serves both the tap distance check and the collider on the
        /// floating sprite.
        /// </summary>
        [SerializeField] private float _tapRadius = 0.6f;
        [SerializeField] private float _floatAmplitude = 0.2f;

        private readonly List<Booster> _activeBoosters = new List<Booster>();
        /// <summary>
        /// Counts seconds toward the next floating spawn. At most one floating booster exists at a
        /// time, and it is held in _floating.
        /// </summary>
        private float _secondsSinceSpawn;
        private GameObject _floating;
        private BoosterConfig _floatingConfig;
        private Vector3 _floatingOrigin;
        private float _floatingTime;

        /// <summary>
        /// When this is false, no new floating booster spawns, but one that is already floating can
        /// still be tapped.
        /// </summary>
        public bool CanSpawnBooster { get; set; } = true;

        public List<BoosterConfig> GetActiveBoosters(BoosterType type)
        {
            // Returns configs, one per running booster, so callers receive every running booster
            // of the type and combine them themselves.
            return _activeBoosters.Where(booster => booster.Config.Type == type).Select(booster => booster.Config).ToList();
        }

        public void ActivateBooster(BoosterConfig config)
        {
            // Boosters are matched by config Id, so each config has at most one running booster.
            Booster booster = _activeBoosters.Find(active => active.Config.Id == config.Id);
            if (booster != null)
            {
                // Activating a running booster starts its time again.
                booster.SecondsActive = 0f;
                // The stored time is rewritten as well, so a reload also restarts the countdown
                // from now.
                booster.ActivationTime = DateTime.Now;
                BoosterData.GetBoosterState(config).ActivationTime = booster.ActivationTime.ToString();
                BoosterData.Save();
            }
            else
            {
                booster = new Booster { Config = config, ActivationTime = DateTime.Now };
                _activeBoosters.Add(booster);
                BoosterData.ActivateBooster(booster);
            }

            Debug.Log($"Booster activated: {config.Name} ({config.Type} {config.Value}) for {config.Duration} s");
            AnalyticsManager.Instance.SendEventBooster(config.Name);
            RefreshAircraftStats();
        }

        // Restored in Init so that aircraft built in Prepare already see the running boosters.
        public void Init(GlobalController controller)
        {
            _activeBoosters.Clear();
            foreach (BoosterConfig config in BoosterConfigManager.Instance.Items)
            {
                BoosterData.BoosterState state = BoosterData.GetBoosterState(config);
                if (state == null) continue;

                // A time that does not parse, lies ahead or ran out while away counts as expired: it is dropped
                // before the offline earnings use the boosters.
                float seconds = BoosterData.GetSecondsSince(state.ActivationTime);
                // Example: with Duration 300, 120 s since activation keeps the booster with 180 s
                // left; 300 s or more, or a negative value, drops it.
                if (seconds < 0f || seconds >= config.Duration)
                {
                    BoosterData.Data.ActiveBoosters.Remove(state);
                    continue;
                }

                // ActivationTime is backdated by the elapsed seconds so that SaveProfile, which
                // recomputes it from SecondsActive, keeps the same start.
                _activeBoosters.Add(new Booster { Config = config, ActivationTime = DateTime.Now.AddSeconds(-seconds), SecondsActive = seconds });
            }

            // Clamped at zero so that a negative result gives no negative progress. Time spent
            // away counts toward the next spawn, so a booster can float in the first frame.
            _secondsSinceSpawn = Mathf.Max(0f, BoosterData.GetSecondsSince(BoosterData.Data.LastSpawnTime));
            // The damage booster's multiplier reaches the guns only through their stats.
            DamageBoosterManager.Instance.OnDamageBoosterUpdated += () =>
            {
                Debug.Log($"Damage booster: x{DamageBoosterManager.Instance.CurrentMultiplier}");
                RefreshAircraftStats();
            };
        }

        public void Prepare()
        {
        }

        public void DoUpdate()
        {
            bool expired = false;
            // The loop runs backwards so that RemoveAt does not skip the booster after a removed
            // one.
            for (int i = _activeBoosters.Count - 1; i >= 0; i--)
            {
                Booster booster = _activeBoosters[i];
                // Counted with scaled frame time, so the countdown slows or stops when
                // Time.timeScale is lowered.
                booster.SecondsActive += Time.deltaTime;
                if (booster.SecondsActive < booster.Config.Duration) continue;

                _activeBoosters.RemoveAt(i);
                BoosterData.Data.ActiveBoosters.Remove(BoosterData.GetBoosterState(booster.Config));
                Debug.Log($"Booster expired: {booster.Config.Name}");
                expired = true;
            }

            // Saving and the stats refresh run once per frame, however many boosters expired in
            // it.
            if (expired)
            {
                BoosterData.Save();
                RefreshAircraftStats();
            }

            UpdateFloatingBooster();
        }

        public void SaveProfile()
        {
            foreach (Booster booster in _activeBoosters)
            {
                // Backdates the start by the seconds counted; for example, 90 s active when saved
                // at 12:00:00 stores 11:58:30.
                booster.ActivationTime = DateTime.Now.AddSeconds(-booster.SecondsActive);
                BoosterData.GetBoosterState(booster.Config).ActivationTime = booster.ActivationTime.ToString();
            }

            BoosterData.Save();
        }

        private void UpdateFloatingBooster()
        {
            // While a booster floats, the spawn timer does not advance, and the method returns
            // early.
            if (_floating != null)
            {
                _floatingTime += Time.deltaTime;
                // The sprite bobs around its origin by up to _floatAmplitude. sin(2t) gives a
                // period of pi, about 3.14 s.
                _floating.transform.position = _floatingOrigin + Vector3.up * (Mathf.Sin(_floatingTime * 2f) * _floatAmplitude);

                if (_floatingTime >= GlobalConfigManager.Main.BoosterFloatingDuration)
                {
                    RemoveFloating();
                }
                else if (Input.GetMouseButtonDown(0) && !WindowsManager.Instance.AnyWindowsActive()
                         && Vector2.Distance(Camera.main.ScreenToWorldPoint(Input.mousePosition), _floating.transform.position) <= _tapRadius)
                {
                    BoosterConfig config = _floatingConfig;
                    RemoveFloating();
                    ActivateBooster(config);
                }

                return;
            }

            if (!CanSpawnBooster) return;

            _secondsSinceSpawn += Time.deltaTime;
            if (_secondsSinceSpawn >= GlobalConfigManager.Main.BoosterSpawnFrequency)
            {
                SpawnFloating();
            }
        }

        private void SpawnFloating()
        {
            // The timer is reset before the empty check, so with no spawnable configs the next
            // attempt comes only after another full interval.
            _secondsSinceSpawn = 0f;
            // Spawnable works as a flag: any nonzero value counts as spawnable.
            List<BoosterConfig> spawnable = BoosterConfigManager.Instance.Items.FindAll(config => config.Spawnable != 0);
            if (spawnable.Count == 0) return;

            // The int overload of Random.Range excludes its maximum, so the index runs over 0 to
            // Count-1.
            _floatingConfig = spawnable[UnityEngine.Random.Range(0, spawnable.Count)];
            _floatingOrigin = new Vector3(
                _spawnCenter.x + UnityEngine.Random.Range(-_spawnSpread.x, _spawnSpread.x),
                _spawnCenter.y + UnityEngine.Random.Range(-_spawnSpread.y, _spawnSpread.y), 0f);
            _floatingTime = 0f;

            // The sprite is built from scratch each spawn and destroyed again in RemoveFloating;
            // taps are found by the distance check, not through the collider.
            _floating = new GameObject("FloatingBooster_" + _floatingConfig.Id);
            _floating.transform.position = _floatingOrigin;
            _floating.AddComponent<SpriteRenderer>().sprite = _floatingConfig.Icon;
            _floating.AddComponent<CircleCollider2D>().radius = _tapRadius;

            // This is only set in memory here; it is written out when BoosterData.Save next runs,
            // on an expiry or in SaveProfile.
            BoosterData.Data.LastSpawnTime = DateTime.Now.ToString();
            Debug.Log($"Booster floating: {_floatingConfig.Name} at ({_floatingOrigin.x:0.##}, {_floatingOrigin.y:0.##})");
        }

        private void RemoveFloating()
        {
            Destroy(_floating);
            _floating = null;
        }

        // Fighters take new stats now; the others get them when they start to fight.
        public static void RefreshAircraftStats()
        {
            foreach (AircraftBehaviour aircraft in AircraftController.Instance.Aircrafts)
            {
                if (aircraft.CurrentAction == AircraftAction.IsFighting)
                {
                    // Hands the aircraft its own config again so its stats are rebuilt with the
                    // current boosters.
                    aircraft.SetConfig(aircraft.Config);
                    AircraftConfig config = aircraft.Config;
                    Debug.Log($"Fighter stats: {config.Id} DPS {AircraftBehaviour.GetDPS(config.DPS.GetValue())}, shot delay {AircraftBehaviour.GetFireRate(config.FireRate):0.##} s, "
                              + $"crits {AircraftBehaviour.GetGunStat(config.CritChance, UpgradeType.CritChance, BoosterType.CritChance):0.##} x{AircraftBehaviour.GetGunStat(config.CritAmount, UpgradeType.CritAmount, BoosterType.CritAmount):0.##}");
                }
            }
        }
    }
}
