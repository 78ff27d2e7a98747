/*
 * Wraps the gold and gem balances stored in ShopData and raises an event each time either one is
 * set. Each frame, DoUpdate drops a free aircraft into an empty slot once drops are allowed, a
 * slot is free and FreeDropFrequency seconds have passed by Time.time. The level dropped comes
 * from the FreeAircraft field of the config at the player's highest aircraft level. SaveProfile
 * stamps the session end time and saves ShopData.
 */
using System;
using System.Numerics;
using GalaxyMerge.Configs;
using GalaxyMerge.Controllers;
using GalaxyMerge.Profile;
using GalaxyMerge.Utils;
using UnityEngine;

namespace GalaxyMerge.Managers
{
    public class ShopManager : SingletonBehaviour<ShopManager>, IGlobalControllerListener
    {
        [SerializeField] private string _freeDropBoxId = "FreeBox";

        /// <summary>
        /// Time.time of the last free drop. It starts at 0, so the first drop waits a full interval
        /// after launch unless it is set negative.
        /// </summary>
        private float _lastFreeDropTime;

        public event Action<BigInteger> OnGoldAmountChanged;
        public event Action<BigInteger> OnGemAmountChanged;
        public event Action OnFreeDrop;

        /// <summary>
        /// When this is false, DoUpdate makes no free drops.
        /// </summary>
        public bool GetFreeDrop { get; set; } = true;

        public BigInteger Gold
        {
            get => ShopData.Data.Gold.GetValue();
            set
            {
                ShopData.Data.Gold.Set(value);
                // The event fires with the new value even when it equals the old one.
                OnGoldAmountChanged?.Invoke(value);
            }
        }

        public BigInteger Gems
        {
            get => ShopData.Data.Gems.GetValue();
            set
            {
                ShopData.Data.Gems.Set(value);
                OnGemAmountChanged?.Invoke(value);
            }
        }

        // A negative time means the next free drop is due at once.
        public void SetLastFreeDropTime(float time)
        {
            _lastFreeDropTime = time;
        }

        public void Init(GlobalController controller)
        {
        }

        public void Prepare()
        {
        }

        public void DoUpdate()
        {
            if (!GetFreeDrop || !AircraftController.Instance.HasFreeSlots()) return;
            // Example: with a frequency of 60 and the last drop at 100, the next drop is allowed
            // from Time.time 160.
            if (_lastFreeDropTime >= 0f && Time.time - _lastFreeDropTime < GlobalConfigManager.Main.FreeDropFrequency) return;

            // The highest unlocked level decides which level drops for free; 0 means none.
            int freeLevel = AircraftConfigManager.Instance.GetByLevel(ShopData.Data.HighestAircraftLevel).FreeAircraft;
            if (freeLevel <= 0) return;

            // The timer restarts only when a drop happens, so after a wait with no free slot, the
            // drop comes as soon as a slot opens.
            _lastFreeDropTime = Time.time;
            AircraftConfig config = AircraftConfigManager.Instance.GetByLevel(freeLevel);
            Debug.Log($"Free drop: aircraft level {config.Level}");
            AircraftController.Instance.AddAircraftToEmptySlot(config, true, BoxConfigManager.Instance.GetById(_freeDropBoxId), 1);
            OnFreeDrop?.Invoke();
        }

        public void SaveProfile()
        {
            ShopData.Data.LastSessionTime = DateTime.Now.ToString();
            ShopData.Save();
        }
    }
}
