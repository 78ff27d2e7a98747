/*
 * Boots and runs the game session as a scene singleton. Awake can clear stored prefs and profile
 * data, and Start runs the loading window's fake load. StartLoad, when called, picks either a
 * normal or a forced load of configs and assets and passes Init as the callback. Init collects
 * every active IGlobalControllerListener and calls Init and then Prepare on each. It then shows
 * gameplay, works out offline earnings and marks the controller Initialized. From then on the same
 * listener list gets DoUpdate every frame and SaveProfile on pause, destroy and quit.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Numerics;
using GalaxyMerge.Behaviours;
using GalaxyMerge.Configs;
using GalaxyMerge.Managers;
using GalaxyMerge.Profile;
using GalaxyMerge.UI;
using GalaxyMerge.Utils;
using GalaxyMerge.View;
using GalaxyMerge.View.UI;
using Swift.Ads;
using Swift.Purchaser;
using SwiftGoogleSheetParser;
using UnityEngine;

namespace GalaxyMerge.Controllers
{
    public class GlobalController : SingletonBehaviour<GlobalController>
    {
        /// <summary>
        /// Inspector flag that wipes the profile on every launch while it stays set, unlike the
        /// "wipe" pref, which clears itself after one wipe.
        /// </summary>
        [SerializeField] private bool _wipeProfileData;
        /// <summary>
        /// Honoured only in the editor. It runs before the profile wipe, so a set "wipe" pref is
        /// deleted with the rest and no longer triggers that wipe.
        /// </summary>
        [SerializeField] private bool _deleteAllPlayerPrefs;
        public bool Initialized { get; private set; }

        public event Action OnProfileSaved;
        public event Action OnInitDone;

        /// <summary>
        /// Stored under the "Dev" pref key; a missing key reads as 0, so false. When true,
        /// StartLoad forces a fresh load on every successful download.
        /// </summary>
        public bool UseDev
        {
            get => PlayerPrefs.GetInt("Dev") == 1;
            set => PlayerPrefs.SetInt("Dev", value ? 1 : 0);
        }

        protected override void Awake()
        {
            base.Awake();
            
            if (_deleteAllPlayerPrefs && Application.isEditor)
            {
                PlayerPrefs.DeleteAll();
                PlayerPrefs.Save();
            }
            
            if (_wipeProfileData || PlayerPrefs.GetInt("wipe") == 1)
            {
                ProfileManager.DeleteAll();
                // Reset and saved at once so a requested wipe happens on one launch only.
                PlayerPrefs.SetInt("wipe", 0);
                PlayerPrefs.Save();
            }
        }

        private void Start()
        {
            StartCoroutine(Window.Get<LoadingWindow>().FakeLoad());
        }

        /// <summary>
        /// A forced load (second argument true) happens only when the download succeeds, the app
        /// version meets the required one, and the stored version is missing, lower, or UseDev is
        /// on. A failed download or too old an app falls back to a normal load, so Init is reached
        /// on every path.
        /// </summary>
        public void StartLoad()
        {
            if (GlobalConfigManager.Instance.UseLocalData && Application.isEditor)
            {
                AssetManager.LoadConfigsAndAssets(Init);
            }
            else
            {
                GlobalConfigManager.Instance.StartDownloading(res =>
                {
                    if (res)
                    {
                        // Parsed with the invariant culture, so "1.2" gives 1.2 on any locale; a
                        // string like "1.2.3" is not a float and becomes 0.
                        if (!float.TryParse(Application.version, NumberStyles.Float, CultureInfo.InvariantCulture, out float ver))
                        {
                            ver = 0;
                        }

                        if (ver >= GlobalConfigManager.Main.ApplicationVersion)
                        {
                            // Example: stored version 3 and config Version 4 stores 4 and forces
                            // the load; on the next launch 4 is not less than 4, so the load is
                            // normal.
                            if (!PlayerPrefs.HasKey("version") || UseDev || PlayerPrefs.GetInt("version") < GlobalConfigManager.Main.Version)
                            {
                                PlayerPrefs.SetInt("version", GlobalConfigManager.Main.Version);
                                AssetManager.LoadConfigsAndAssets(Init, true);
                            }
                            else
                            {
                                AssetManager.LoadConfigsAndAssets(Init);
                            }
                        }
                        else
                        {
                            AssetManager.LoadConfigsAndAssets(Init);
                        }
                    }
                    else
                    {
                        AssetManager.LoadConfigsAndAssets(Init);
                    }
                });
            }
        }

        /// <summary>
        /// A completed tutorial is pinned to step 100. The listeners are set up before OnInitDone
        /// fires and before gameplay is shown. The window hooks are added after the first windows
        /// open, so those openings do not reach OnWindowShown.
        /// </summary>
        public void Init()
        {
            if (TutorialData.Data.Completed)
            {
                TutorialData.Data.Step = 100;
                TutorialData.Save();
            }
            
            Application.targetFrameRate = 60;

            FindListeners();
            InitializeListeners();
            Prepare();

            OnInitDone?.Invoke();

            Window.Show<GamePlayWindow>();

            CalculateOfflineEarnings();

            Window.OnWindowShownGlobal += OnWindowShown;
            Window.OnWindowHiddenGlobal += OnWindowHidden;
            
            // Set here, so OnApplicationPause does nothing before loading finishes.
            Initialized = true;
            
            if (Application.platform == RuntimePlatform.Android || Application.isEditor)
            {
                SwiftPurchaser.Instance.Init(() => {});
            }
            
            // Writes ads-disabled into saved data, so the setting persists after ProVersion is
            // turned off.
            if (GlobalConfigManager.Main.ProVersion)
            {
                AdsData.Data.adsDisabled = true;
                AdsData.Save();
            }
        }

        public bool AdsAreReady()
        {
            return Ad.IsAdReady(AdType.Rewarded);
        }

        /// <summary>
        /// Merging by drag is allowed only while the window just shown is the gameplay window.
        /// </summary>
        private void OnWindowShown(Window window)
        {
            if (!(window is GamePlayWindow))
            {
                AircraftController.Instance.Merger.CanDrag = false;
            }
            else
            {
                AircraftController.Instance.Merger.CanDrag = true;
            }
        }

        private void OnWindowHidden(Window window)
        {
            
        }
        
        /// <summary>
        /// Returns silently when the last session time is missing or unparsable. Earnings cover
        /// only aircraft saved as fighting, over elapsed time capped at a maximum. Elapsed time
        /// below the delay threshold pays nothing. The window also receives the payout for the full
        /// cap.
        /// </summary>
        private void CalculateOfflineEarnings()
        {
            if (DateTime.TryParse(ShopData.Data.LastSessionTime, out var lastSessionDateTime))
            {
                var elapsed = DateTime.Now - lastSessionDateTime;

                var maxHrs = GlobalConfigManager.Main.OfflineEarningsMaxHours;
            
                if (GlobalData.IsAnyOfferPurchased())
                {
                    // Replaces the configured cap rather than adding to it, even when the
                    // configured cap is larger.
                    maxHrs = 5;
                }
                
                var maximum = new TimeSpan(maxHrs, 0, 0);
                // Example: a 3 hour cap and 7 hours away gives elapsed = 3h; 2 hours away stays
                // 2h.
                if (elapsed.TotalHours >= maxHrs)
                {
                    elapsed = maximum;
                }
            
                if (elapsed.TotalMinutes >= GlobalConfigManager.Main.OfflineEarningsDelayMinutes)
                {
                    var totalDamage = new BigInteger();
                    var totalDamageMaximum = new BigInteger();
                
                    foreach (var state in AircraftData.Data.AircraftStates)
                    {
                        if (state.IsFighting)
                        {
                            var aircraftConfig = AircraftConfigManager.Instance.GetByLevel(state.Level);
                        
                            // Example: if GetDPS returns 10, 2 hours (7200 s) adds 72000 and a 3
                            // hour cap adds 108000 to the maximum.
                            totalDamage += AircraftBehaviour.GetDPS(aircraftConfig.DPS.GetValue()).MultiplyByFloat((float)elapsed.TotalSeconds);
                            totalDamageMaximum += AircraftBehaviour.GetDPS(aircraftConfig.DPS.GetValue()).MultiplyByFloat((float)maximum.TotalSeconds);
                        }
                    }
                
                    // With no fighting aircraft, or zero damage, no window is shown.
                    if (totalDamage > 0)
                    {
                        totalDamage = totalDamage.MultiplyByFloat(GlobalConfigManager.Main.OfflineEarningsMultiplier);
                        totalDamageMaximum = totalDamageMaximum.MultiplyByFloat(GlobalConfigManager.Main.OfflineEarningsMultiplier);
                    
                        Window.Get<OfflineEarningsWindow>().Show(totalDamage, totalDamageMaximum);
                    }
                }
            }
        }

        /// <summary>
        /// Unlike the offline path, this uses the live active aircraft with no fighting filter, cap
        /// or multiplier. A time in the past gives a negative total.
        /// </summary>
        public BigInteger CalculateEarnings(DateTime calculatedTime)
        {
            var totalDamage = new BigInteger();
            
            // The span runs from now to the given time, so only a future time gives a positive
            // span; whole seconds, so the moment of this call does not shave the result.
            var elapsed = TimeSpan.FromSeconds(Math.Round((calculatedTime - DateTime.Now).TotalSeconds));
                
            foreach (var aircraftBehaviour in AircraftController.Instance.ActiveAircrafts)
            {
                var aircraftConfig = AircraftConfigManager.Instance.GetByLevel(aircraftBehaviour.Level);

                totalDamage += AircraftBehaviour.GetDPS(aircraftConfig.DPS.GetValue()).MultiplyByFloat((float)elapsed.TotalSeconds);
            }

            return totalDamage;
        }

        private void Update()
        {
            // These key checks carry no editor or build condition here.
            if (Input.GetKeyDown(KeyCode.D))
            {
                Window.Get<DailyLoginWindowPanel>().Show();
            }

            if (Input.GetKeyDown(KeyCode.R))
            {
                Window.Get<RateUsWindow>().Show();
            }

            // Before Init the list holds only listeners added through AddListener.
            foreach (var listener in _listeners)
            {
                listener.DoUpdate();
            }
        }

        private void FindListeners()
        {
            // Only active objects are found. Each behaviour that is a listener is added once.
            var behaviours = FindObjectsOfType<MonoBehaviour>();

            foreach (var behaviour in behaviours)
            {
                if (behaviour is IGlobalControllerListener gcListener)
                {
                    AddListener(gcListener);
                }
            }
        }

        public void Prepare()
        {
            foreach (var listener in _listeners)
            {
                listener.Prepare();
            }
        }

        private void InitializeListeners()
        {
            foreach (var listener in _listeners)
            {
                listener.Init(this);
            }
        }

        /// <summary>
        /// Duplicates are ignored. A listener added after Init is not given Init or Prepare here,
        /// but it still gets DoUpdate and SaveProfile.
        /// </summary>
        public void AddListener(IGlobalControllerListener listener)
        {
            if (!_listeners.Contains(listener))
            {
                _listeners.Add(listener);
            }
        }

        /// <summary>
        /// On resume it pays offline earnings and clears notifications; on pause it schedules them.
        /// Data is saved in both directions.
        /// </summary>
        private void OnApplicationPause(bool pauseStatus)
        {
            if (!Initialized) return;
            
            if (!pauseStatus)
            {
                CalculateOfflineEarnings();
                NotificationController.Instance.DeleteAllNotifications();
            }
            else
            {
                NotificationController.Instance.SetAllNotifications();
            }
            
            TotalGoldData.Save();
            BoosterData.Save();
            ShopData.Save();
            
            SaveProfile();
        }

        private void OnDestroy()
        {
            SaveProfile();
        }

        /// <summary>
        /// Saves first, then reports the tutorial step reached if the player quits mid-tutorial.
        /// </summary>
        private void OnApplicationQuit()
        {
            SaveProfile();

            if (!TutorialData.Data.Completed)
            {
                AnalyticsManager.Instance.SendEventTutorialStepLeftGame(TutorialData.Data.Step);
            }
        }

        /// <summary>
        /// Listeners and OnProfileSaved subscribers run before ProfileManager.Save is called.
        /// </summary>
        public void SaveProfile()
        {
            foreach (var listener in _listeners)
            {
                listener.SaveProfile();
            }

            OnProfileSaved?.Invoke();

            ProfileManager.Save();
        }

        /// <summary>
        /// Kept in discovery order; every listener call walks this order.
        /// </summary>
        private readonly List<IGlobalControllerListener> _listeners = new List<IGlobalControllerListener>();
    }
}
