/*
 * Runs the hangar merge board and the fighting squadron. Init hands the board its slots and
 * subscribes to its merge, move, drop and click events. Prepare rebuilds the aircraft from saved
 * AircraftState records. DoUpdate gives each fighter a formation point, a target enemy and a row,
 * then steps every aircraft. Create and Remove keep the _aircrafts list, the saved states and the
 * board in step. An aircraft counts as fighting whenever its action is neither IsInSlot nor
 * IsInBox, which includes while it is appearing.
 */
using System.Collections.Generic;
using GalaxyMerge.Behaviours;
using GalaxyMerge.Configs;
using GalaxyMerge.Managers;
using GalaxyMerge.Profile;
using GalaxyMerge.View.UI;
using SwiftMerger;
using UnityEngine;

namespace GalaxyMerge.Controllers
{
    /// <summary>
    /// Owns the hangar board (the slots are the children of SlotController) and the fighters: the
    /// merge board reports drops and clicks, this decides what they mean.
    /// </summary>
    public class AircraftController : BehaviourController<AircraftBehaviour, AircraftConfig, AircraftController>
    {
        /// <summary>
        /// The number of formation slots caps how many aircraft can fight at once.
        /// </summary>
        [SerializeField] private AircraftSlotArrangement _formation;
        /// <summary>
        /// Fighters hold _enemyOffsetY below their target, and each further row sharing that enemy
        /// sits another _rowOffsetY lower.
        /// </summary>
        [SerializeField] private float _enemyOffsetY = -3f;
        [SerializeField] private float _rowOffsetY = -1.2f;

        private readonly List<AircraftBehaviour> _aircrafts = new List<AircraftBehaviour>();

        public MergeController Merger => MergeController.Instance;
        public List<AircraftBehaviour> Aircrafts => _aircrafts;
        /// <summary>
        /// Rebuilt on every read, so callers get a fresh list they can sort.
        /// </summary>
        public List<AircraftBehaviour> ActiveAircrafts => _aircrafts.FindAll(IsFighter);

        public override List<AircraftConfig> GetConfigs()
        {
            return AircraftConfigManager.Instance.Items;
        }

        public override void Init(GlobalController controller)
        {
            base.Init(controller);

            // The board receives the slots in the hierarchy order of SlotController's children.
            var slots = new List<Transform>();
            foreach (Transform slot in SlotController.Instance.transform)
            {
                slots.Add(slot);
            }

            // Prepare places aircraft through the board, so these slots must be set before it
            // runs.
            Merger.SetSlots(slots);
            Merger.OnItemsMerged += OnItemsMerged;
            Merger.OnItemMoved += OnItemMoved;
            Merger.OnItemDroppedOutside += OnItemDroppedOutside;
            Merger.OnItemClicked += OnItemClicked;
        }

        public override void Prepare()
        {
            base.Prepare();
            Merger.MaxLevel = AircraftConfigManager.Instance.GetTopLevelAircraft().Level;

            // Each saved aircraft is recreated in its slot; a saved fighter relaunches through
            // Appearing, and a boxed one closes its box again.
            foreach (AircraftState state in AircraftData.Data.AircraftStates)
            {
                AircraftBehaviour aircraft = Create(state);
                if (state.IsFighting)
                {
                    aircraft.SetAction(AircraftAction.Appearing);
                }
                else if (!string.IsNullOrEmpty(state.BoxId))
                {
                    PutInBox(aircraft, BoxConfigManager.Instance.GetById(state.BoxId));
                }
            }
        }

        public bool HasFreeSlots()
        {
            return Merger.GetFreeSlotAmount() > 0;
        }

        public void AddAircraftToEmptySlot(AircraftConfig config, bool withBox, BoxConfig boxConfig, int amount)
        {
            // The loop stops early once the board is full, so fewer than amount aircraft may be
            // added.
            for (int i = 0; i < amount && HasFreeSlots(); i++)
            {
                // A box holds AddedLvl levels more than the given aircraft (none = level 0), by
                // BonusChance up to BonusRange more.
                AircraftConfig content = withBox ? AircraftConfigManager.Instance.GetByLevel((config != null ? config.Level : 0) + boxConfig.AddedLvl
                    + (Random.value < boxConfig.BonusChance ? Random.Range(1, boxConfig.BonusRange + 1) : 0)) : config;
                // Level 3 with AddedLvl 2 and BonusRange 3 yields level 5, or 6 to 8 on a bonus
                // roll, since the integer Random.Range excludes its upper bound. A level with no
                // config gives null and ends the loop.
                if (content == null) return;

                // The new state is saved first and the aircraft is built from it; only then is it
                // boxed and checked for a record level.
                AircraftBehaviour aircraft = Create(AircraftData.SaveNewAircraft(content, Merger.GetFreeSlot(), false));
                if (withBox)
                {
                    PutInBox(aircraft, boxConfig);
                }

                CheckHighestLevel(content);
            }
        }

        /// <summary>
        /// Fighters are sorted by Order (level first, then launch slot), the best taking the first
        /// formation slots; each formation slot aims at an enemy in turn, and fighters sharing an
        /// enemy line up in rows below it.
        /// </summary>
        public override void DoUpdate()
        {
            List<AircraftBehaviour> fighters = ActiveAircrafts;
            // Sorted so the highest Order comes first and takes formation slot 0.
            fighters.Sort((a1, a2) => a2.Order.CompareTo(a1.Order));
            List<EnemyBehaviour> enemies = EnemyController.Instance.ActiveEnemies;

            for (int i = 0; i < _formation.Slots.Count; i++)
            {
                AircraftSlot slot = _formation.Slots[i].Slot;
                // A formation slot with no fighter, or with no enemies alive, gets -1. With 5
                // fighters and 2 enemies, indices 0 to 4 aim at enemies 0, 1, 0, 1, 0.
                slot.EnemyIndex = i < fighters.Count && enemies.Count > 0 ? i % enemies.Count : -1;
                if (i >= fighters.Count) continue;

                AircraftBehaviour fighter = fighters[i];
                fighter.FightingPoint = slot.Point;
                fighter.TargetEnemy = slot.EnemyIndex >= 0 ? enemies[slot.EnemyIndex] : null;
                // The row is i / enemies.Count, so in that example fighters 2 and 3 sit at -4.2
                // and fighter 4 at -5.4 with the default offsets.
                fighter.EnemyOffsetY = _enemyOffsetY + _rowOffsetY * (enemies.Count > 0 ? i / enemies.Count : 0);
                // Higher-ranked fighters get larger sorting orders (50 down to 10 for 5 fighters),
                // so they draw on top.
                fighter.SetTopDownOrder((fighters.Count - i) * 10);
            }

            foreach (AircraftBehaviour aircraft in _aircrafts)
            {
                // The ghost marks the hangar slot a fighter keeps; a click on it calls it back.
                bool fighting = IsFighter(aircraft);
                aircraft.Ghost.gameObject.SetActive(fighting);
                if (fighting)
                {
                    aircraft.Ghost.position = Merger.GetSlotTransform(aircraft.Slot).position;
                }

                // Every aircraft, whether in the hangar or fighting, is stepped on each DoUpdate.
                aircraft.Process();
            }
        }

        public override void SaveProfile()
        {
            foreach (AircraftBehaviour aircraft in _aircrafts)
            {
                // Live values are copied into the saved states before they are written.
                aircraft.State.Slot = aircraft.Slot;
                aircraft.State.IsFighting = IsFighter(aircraft);
                // A box still closed comes back closed after a restart.
                if (!aircraft.BoxIsActive()) aircraft.State.BoxId = null;
            }

            AircraftData.Save();
        }

        private AircraftBehaviour Create(AircraftState state)
        {
            // The config is chosen by the saved level.
            AircraftBehaviour aircraft = PickFromPool(AircraftConfigManager.Instance.GetByLevel(state.Level));
            aircraft.SetState(state);
            Merger.PlaceItem(aircraft, state.Slot);
            // Every aircraft starts as a slot item; callers switch it to Appearing or IsInBox
            // afterwards.
            aircraft.SetAction(AircraftAction.IsInSlot);
            _aircrafts.Add(aircraft);
            return aircraft;
        }

        private static void PutInBox(AircraftBehaviour aircraft, BoxConfig boxConfig)
        {
            // BoxId is what SaveProfile keeps and Prepare uses to restore the closed box.
            aircraft.State.BoxId = boxConfig.Id;
            aircraft.SetAction(AircraftAction.IsInBox);
            aircraft.BoxStartAnim(boxConfig);
        }

        private void Remove(AircraftBehaviour aircraft)
        {
            // Undoes Create: the list, the saved states and the board all drop the aircraft, and
            // its ghost is hidden.
            _aircrafts.Remove(aircraft);
            aircraft.Ghost.gameObject.SetActive(false);
            AircraftData.Data.AircraftStates.Remove(aircraft.State);
            Merger.RemoveItem(aircraft);
        }

        private void CheckHighestLevel(AircraftConfig config)
        {
            // Only a level above the record counts, so reaching the same level again sends no
            // event and opens no window.
            if (config.Level <= ShopData.Data.HighestAircraftLevel) return;

            ShopData.Data.HighestAircraftLevel = config.Level;
            ShopData.Save();
            AnalyticsManager.Instance.SendEventUnlockPlane(config.Level);
            // The window shows ShopData.HighestAircraftLevel; the rate-us prompt follows its closing.
            Window.Show<AircraftUnlockWindow>();
        }

        private void OnItemsMerged(IMergeItem dragged, IMergeItem target)
        {
            // Both merged aircraft leave before the next-level one is created in the target's
            // slot, so two level 4 aircraft become one level 5.
            Remove((AircraftBehaviour) dragged);
            Remove((AircraftBehaviour) target);

            AircraftConfig config = AircraftConfigManager.Instance.GetByLevel(target.Level + 1);
            Create(AircraftData.SaveNewAircraft(config, target.Slot, false));
            CheckHighestLevel(config);
        }

        private void OnItemMoved(IMergeItem item, SlotInfo from)
        {
            var aircraft = (AircraftBehaviour) item;
            aircraft.State.Slot = item.Slot;
            // Dragging showed the craft; a box that was not opened closes over it again.
            if (aircraft.BoxIsActive())
            {
                aircraft.SetAction(AircraftAction.IsInBox);
            }
        }

        private void OnItemDroppedOutside(IMergeItem item)
        {
            var aircraft = (AircraftBehaviour) item;
            List<AircraftBehaviour> fighters = ActiveAircrafts;
            // When the formation is full, the drop is undone: the aircraft returns to its slot and
            // is handled like a move.
            if (fighters.Count >= _formation.Slots.Count)
            {
                Merger.PlaceItem(aircraft, aircraft.Slot);
                OnItemMoved(aircraft, aircraft.Slot);
                return;
            }

            // The launch slot is the first formation index no fighter holds; it stays below 100.
            int order = 0;
            // Fighters holding orders 0, 1 and 3 give order 2. The scan ends within fighters.Count
            // steps, because that many fighters cannot fill every index up to their count.
            while (fighters.Exists(f => f.State.Order == order))
            {
                order++;
            }

            aircraft.State.Order = order;
            // The aircraft keeps its hangar Slot while it flies, which the ghost in DoUpdate
            // marks.
            aircraft.State.IsFighting = true;
            aircraft.SetAction(AircraftAction.Appearing);
        }

        private void OnItemClicked(IMergeItem item)
        {
            var aircraft = (AircraftBehaviour) item;
            if (aircraft.CurrentAction == AircraftAction.IsInBox)
            {
                // A click on a box opens it, and the aircraft becomes an ordinary slot item.
                aircraft.SetAction(AircraftAction.IsInSlot);
                aircraft.HideSprite();
                aircraft.BoxPopAnim();
            }
            else if (aircraft.CurrentAction == AircraftAction.IsFighting &&
                     ManualFlightController.Instance.IsMergeAreaVisible)
            {
                // A fighter is recalled only while the merge area is visible, and it goes back to
                // the hangar slot it kept.
                aircraft.SetAction(AircraftAction.IsInSlot);
                aircraft.State.IsFighting = false;
                Merger.PlaceItem(aircraft, aircraft.Slot);
            }
        }

        private static bool IsFighter(AircraftBehaviour aircraft)
        {
            return aircraft.CurrentAction != AircraftAction.IsInSlot && aircraft.CurrentAction != AircraftAction.IsInBox;
        }
    }
}
