/*
 * Drives one pooled, mergeable aircraft through its actions: in a slot, in a box, appearing,
 * fighting, off screen, and flown by hand. SetAction records the new action, notifies listeners,
 * then runs a handler that toggles renderers, the trigger, guns and the manual-control root.
 * Process must be called from outside each frame; it moves the Rigidbody toward a target enemy, a
 * fighting point or a screen edge, or follows the drag. Gun stats are derived from the config plus
 * upgrades and active boosters, and are recomputed whenever configs reload. Init has to run before
 * any action change, because the handlers use the trigger, guns and icon it creates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BigInteger = System.Numerics.BigInteger;
using GalaxyMerge.Configs;
using GalaxyMerge.Controllers;
using GalaxyMerge.Managers;
using GalaxyMerge.Profile;
using GalaxyMerge.UI;
using GalaxyMerge.Utils;
using SwiftGoogleSheetParser;
using SwiftMerger;
using UnityEngine;

namespace GalaxyMerge.Behaviours
{
    public class AircraftBehaviour : PooledBehaviour<AircraftConfig>, IMergeItem
    {
        /// <summary>
        /// Raised by SetAction after CurrentAction is updated but before that action's handler
        /// changes visuals or guns.
        /// </summary>
        public Action<AircraftAction> OnAircraftActionChanged;
        /// <summary>
        /// Raised at the end of BoxPopCoroutine, after the box sprite has been hidden.
        /// </summary>
        public Action OnBoxOpened;

        [SerializeField] private SpriteRenderer _mainSpriteRenderer;
        [SerializeField] private SpriteRenderer _topDownSpriteRenderer;
        [SerializeField] private GameObject _boxSpriteGo;
        [SerializeField] private SpriteRenderer _boxSpriteRenderer;
        [SerializeField] private Effect _boxOpenEffect;
        [SerializeField] private Sprite _lockedSprite;
        [SerializeField] private Sprite _bigSprite;
        [SerializeField] private Sprite _smallSprite;
        [SerializeField] private Sprite _topDownSprite;
        [SerializeField] private SpriteRenderer[] _topDownSpritesOrder;
        [SerializeField] private Animator _animator;
        [SerializeField] private GameObject _manualControlsRoot;

        /// <summary>
        /// Animator state names played by BoxStartAnim and BoxPopAnim.
        /// </summary>
        private string _boxStartAnim = "startBox";
        private string _boxOpenAnim = "openBox";

        /// <summary>
        /// Built in Init as a separate, unparented object holding a translucent copy of the main
        /// sprite and the hangar icon; it starts inactive and nothing here activates it.
        /// </summary>
        private Transform _ghost;

        public Transform Ghost => _ghost;
        public AircraftState State { get; private set; }
        public EnemyBehaviour TargetEnemy { get; set; }

        private bool _activated;
        /// <summary>
        /// Per-instance wobble speed and phases, randomised in Init so aircraft flying together do
        /// not sway in step.
        /// </summary>
        private float _deviationRate;
        /// <summary>
        /// Smoothed steering direction and scalar speed for the fighting branch of Process; both
        /// are reset to zero when the aircraft enters a slot or starts fighting.
        /// </summary>
        private Vector2 _velocity;
        private float _speed;
        private Vector2 _deviationOffset;
        private Collider2D _trigger;

        [SerializeField] private List<GunBehaviour> _guns;
        /// <summary>
        /// Totals of WeaponCoef for primary and for secondary guns; they are recomputed just before
        /// each gun's ImpactCoef is divided by them.
        /// </summary>
        private float _weaponCoefSum;
        private float _secondaryWeaponCoef;
        private bool _isDragging;

        private ParticleSystem[] _jetEffects;
        /// <summary>
        /// Child of the ghost, shown only while fighting and hidden again in a slot.
        /// </summary>
        private SpriteRenderer _returnToHangarIcon;

        public Sprite BigSprite => _bigSprite;
        public Sprite SmallSprite => _smallSprite;
        public Sprite LockedSprite => _lockedSprite;
        public GameObject BoxSpriteGo => _boxSpriteGo;
        /// <summary>
        /// Where the aircraft flies while it has no live TargetEnemy.
        /// </summary>
        public Vector2 FightingPoint { get; set; }

        public int Level => Config.Level;
        /// <summary>
        /// Set on entering the fight as Level * 100 + State.Order, e.g. level 3 with state order 2
        /// gives 302.
        /// </summary>
        public int Order { get; set; }
        public float EnemyOffsetY { get; set; }
        public AircraftAction CurrentAction { get; private set; }
        /// <summary>
        /// Either -1 or 1, set by the dragged aircraft from this one's x position; Process aims 10
        /// units out on that side.
        /// </summary>
        public int OffScreenSide { get; set; }

        public bool IsActivated
        {
            get { return _activated; }
            set { _activated = value; }
        }

        public void SetState(AircraftState state)
        {
            State = state;
        }

        /// <summary>
        /// Caches the trigger and the child guns, builds the ghost and hangar icon, randomises the
        /// wobble, prepares jet effects, inits every gun and finally enters the in-slot action.
        /// </summary>
        public override void Init()
        {
            base.Init();

            _trigger = GetComponent<Collider2D>();
            _guns = new List<GunBehaviour>(GetComponentsInChildren<GunBehaviour>());

            Transform ghost = new GameObject(name + "_ghost").transform;
            SpriteRenderer ghostRenderer = Instantiate(_mainSpriteRenderer);
            // One sorting step below the main sprite, at 35% alpha, and placed at the main
            // sprite's local offset so it lines up under the ghost transform.
            ghostRenderer.sortingOrder -= 1;
            ghostRenderer.color = ghostRenderer.color.SetAlpha(0.35f);
            ghostRenderer.transform.SetParent(ghost);
            ghostRenderer.transform.localPosition = _mainSpriteRenderer.transform.localPosition;
            ghostRenderer.gameObject.SetActive(true);

            _returnToHangarIcon = Instantiate(_mainSpriteRenderer);
            // Two steps below the main sprite, so it draws behind the ghost copy.
            _returnToHangarIcon.sortingOrder -= 2;
            _returnToHangarIcon.sprite =
                SheetSingleton<GlobalConfig, GlobalConfigManager>.Main.ReturnAircraftToHangarSprite;
            _returnToHangarIcon.transform.SetParent(ghost);
            _returnToHangarIcon.transform.localPosition = _mainSpriteRenderer.transform.localPosition;
            _returnToHangarIcon.gameObject.SetActive(false);

            _ghost = ghost;
            _ghost.gameObject.SetActive(false);

            _mainSpriteRenderer.gameObject.SetActive(false);

            IsActivated = false;

            // Reapplies the config whenever the aircraft sheets reload, so gun stats pick up new
            // values.
            SheetDictionarySingleton<AircraftConfig, AircraftConfigManager>.Instance.OnConfigsUpdated += UpdateConfig;

            float deviationOffset = SheetSingleton<AircraftMovementConfig, AircraftMovementConfigManager>
                .Main.DeviationOffset;
            // x lies in [-d, d] and y in [0, d]; both are used as sine phases in Process, with x
            // driving vertical sway and y horizontal.
            _deviationOffset = new Vector2(UnityEngine.Random.Range(-deviationOffset, deviationOffset),
                UnityEngine.Random.Range(0, deviationOffset));
            _deviationRate = UnityEngine.Random.Range(1f, 2f);

            _jetEffects = _topDownSpriteRenderer.transform.GetComponentsInChildren<ParticleSystem>(true);
            foreach (ParticleSystem jetEffect in _jetEffects)
            {
                ParticleSystem.MainModule main = jetEffect.main;
                // Hierarchy scaling makes jet particles follow the scale of the transforms above
                // them.
                main.scalingMode = ParticleSystemScalingMode.Hierarchy;
            }

            // With no order list set in the inspector, a two-entry list is built: Skip(1) passes
            // over the first result, the top-down object's own renderer, to take the next one
            // found under it; FirstOrDefault yields null if there is none, and SetTopDownOrder
            // skips nulls.
            if (_topDownSpritesOrder.Length == 0)
            {
                _topDownSpritesOrder = new[]
                    {_topDownSpriteRenderer.GetComponentsInChildren<SpriteRenderer>().Skip(1).FirstOrDefault(), _topDownSpriteRenderer};
            }

            foreach (GunBehaviour gun in _guns)
            {
                gun.Init();
            }

            SetAction(AircraftAction.IsInSlot);
        }

        /// <summary>
        /// Resets the current config through SetConfig so OnConfigSetUp reruns; before a config is
        /// assigned there is nothing to reapply.
        /// </summary>
        private void UpdateConfig()
        {
            if (Config != null)
            {
                SetConfig(Config);
            }
        }

        /// <summary>
        /// Values not matched by the switch are still recorded and broadcast, but no visuals
        /// change.
        /// </summary>
        public void SetAction(AircraftAction action)
        {
            CurrentAction = action;
            OnAircraftActionChanged?.Invoke(action);

            switch (action)
            {
                case AircraftAction.IsFighting:
                    AircraftActionIsFighting();
                    break;
                case AircraftAction.IsInSlot:
                    AircraftActionIsInSlot();
                    break;
                case AircraftAction.IsOffScreen:
                    AircraftActionIsOffScreen();
                    break;
                case AircraftAction.IsManuallyControlled:
                    AircraftActionIsManuallyControlled();
                    break;
                case AircraftAction.IsInBox:
                    AircraftActionIsInBox();
                    break;
                case AircraftAction.Appearing:
                    AircraftActionIsAppearing();
                    break;
            }
        }

        /// <summary>
        /// Plays the short scale-in; the coroutine switches to fighting after 0.15 seconds.
        /// </summary>
        private void AircraftActionIsAppearing()
        {
            StartCoroutine(AppearingAnimation());
            SingletonBehaviour<DebugDamageInfo>.Instance.RemovePlane(this);
        }

        /// <summary>
        /// Shows only the box sprite and deactivates the aircraft, which makes ReadyToBeMerged
        /// return true.
        /// </summary>
        private void AircraftActionIsInBox()
        {
            ChangeSortingOrder(false);
            IsActivated = false;

            if (_manualControlsRoot)
            {
                _manualControlsRoot.SetActive(false);
            }

            _topDownSpriteRenderer.gameObject.SetActive(false);
            _mainSpriteRenderer.gameObject.SetActive(false);
            _boxSpriteGo.SetActive(true);

            SingletonBehaviour<DebugDamageInfo>.Instance.RemovePlane(this);
        }

        /// <summary>
        /// Manual flight pools firepower: the boosted DPS of every aircraft currently fighting or
        /// flown by hand, this one included since its action is already set, is summed, then scaled
        /// by the damage booster multiplier and ManualFlightConfig.DamageMultiplier. E.g. 100 + 50
        /// with multiplier 2 and config 1.5 gives 450 for each gun.
        /// </summary>
        private void AircraftActionIsManuallyControlled()
        {
            int multiplier = SingletonBehaviour<DamageBoosterManager>.Instance.CurrentMultiplier;
            // The label shows twice the booster multiplier, e.g. a multiplier of 3 reads "X6".
            SingletonBehaviour<SideBarMessage>.Instance.ShowMessage("X" + multiplier * 2, 1, 140);

            _trigger.enabled = true;
            IsActivated = true;
            _topDownSpriteRenderer.gameObject.SetActive(true);

            BigInteger multipliedDamage = 0;
            foreach (AircraftBehaviour aircraftBehaviour in SingletonBehaviour<AircraftController>.Instance.Aircrafts)
            {
                if (aircraftBehaviour.CurrentAction == AircraftAction.IsFighting ||
                    aircraftBehaviour.CurrentAction == AircraftAction.IsManuallyControlled)
                {
                    multipliedDamage += GetGunStat(aircraftBehaviour.Config.DPS.GetValue(),
                        UpgradeType.Damage, BoosterType.Damage);
                }
            }

            // The sums must be fresh before the loop below divides each gun's coefficient by them.
            _weaponCoefSum = 0f;
            _secondaryWeaponCoef = 0f;
            for (int i = 0; i < _guns.Count; i++)
            {
                if (_guns[i].Primary)
                {
                    _weaponCoefSum += _guns[i].WeaponCoef;
                }
                else
                {
                    _secondaryWeaponCoef += _guns[i].WeaponCoef;
                }
            }

            multipliedDamage = multipliedDamage.MultiplyByFloat(SingletonBehaviour<DamageBoosterManager>.Instance.CurrentMultiplier)
                .MultiplyByFloat(SheetSingleton<ManualFlightConfig, ManualFlightConfigManager>.Main.DamageMultiplier);

            for (int i = 0; i < _guns.Count; i++)
            {
                float critChance = GetGunStat(Config.CritChance, UpgradeType.CritChance, BoosterType.CritChance);
                float critAmount = GetGunStat(Config.CritAmount, UpgradeType.CritAmount, BoosterType.CritAmount);

                GunStats gunStats = new GunStats();
                gunStats.DPS = multipliedDamage;
                // Damage per shot is the pooled DPS times the base Config.FireRate, e.g. 450 with
                // a rate of 0.2 gives 90.
                gunStats.Damage = multipliedDamage.MultiplyByFloat(Config.FireRate);
                gunStats.FireRate = Config.FireRate;
                gunStats.CritAmount = critAmount;
                gunStats.CritChance = critChance;
                gunStats.ProjectileSpeed = Config.ProjectileSpeed;

                // A gun's share within its own group, so primary shares add up to 1, as do
                // secondary ones; primaries weighted 2 and 1 get 0.667 and 0.333.
                if (_guns[i].Primary)
                {
                    gunStats.ImpactCoef = _guns[i].WeaponCoef / _weaponCoefSum;
                }
                else
                {
                    gunStats.ImpactCoef = _guns[i].WeaponCoef / _secondaryWeaponCoef;
                }

                // Small DPS values can round down to zero, so per-shot damage is floored at 1.
                if (gunStats.Damage <= 0)
                {
                    gunStats.Damage = 1;
                }

                _guns[i].SetUp(gunStats, this);
                _guns[i].gameObject.SetActive(true);
            }
            
            if (_manualControlsRoot)
            {
                _manualControlsRoot.SetActive(true);
            }

            _mainSpriteRenderer.gameObject.SetActive(false);
            SingletonBehaviour<DebugDamageInfo>.Instance.AddPlane(this);
        }

        /// <summary>
        /// Keeps the aircraft active with its top-down sprite but turns every gun off; Process then
        /// steers it toward OffScreenSide.
        /// </summary>
        private void AircraftActionIsOffScreen()
        {
            IsActivated = true;

            if (_manualControlsRoot)
            {
                _manualControlsRoot.SetActive(false);
            }

            _topDownSpriteRenderer.gameObject.SetActive(true);
            _mainSpriteRenderer.gameObject.SetActive(false);

            SingletonBehaviour<DebugDamageInfo>.Instance.RemovePlane(this);
            foreach (GunBehaviour gun in _guns)
            {
                gun.gameObject.SetActive(false);
            }

            SingletonBehaviour<DebugDamageInfo>.Instance.RemovePlane(this);
        }

        /// <summary>
        /// Stops all motion and turns off the trigger, guns and hangar icon, showing the main
        /// sprite; deactivation makes the aircraft mergeable.
        /// </summary>
        private void AircraftActionIsInSlot()
        {
            IsActivated = false;
            _velocity = Vector2.zero;
            Body.velocity = Vector2.zero;
            
            if (_manualControlsRoot)
            {
                _manualControlsRoot.SetActive(false);
            }

            _returnToHangarIcon.gameObject.SetActive(false);
            _topDownSpriteRenderer.gameObject.SetActive(false);
            _mainSpriteRenderer.gameObject.SetActive(true);

            SingletonBehaviour<DebugDamageInfo>.Instance.RemovePlane(this);

            _trigger.enabled = false;

            ChangeSortingOrder(false);
            for (int i = 0; i < _guns.Count; i++)
            {
                _guns[i].gameObject.SetActive(false);
            }

            SingletonBehaviour<DebugDamageInfo>.Instance.RemovePlane(this);
        }

        /// <summary>
        /// Detaches from the slot, enables the trigger and guns, and zeroes speed so Process
        /// accelerates from rest. It pops any box still shown and recomputes gun stats via
        /// OnConfigSetUp.
        /// </summary>
        private void AircraftActionIsFighting()
        {
            if (_manualControlsRoot)
            {
                _manualControlsRoot.SetActive(false);
            }

            _returnToHangarIcon.gameObject.SetActive(true);
            _topDownSpriteRenderer.gameObject.SetActive(true);
            _mainSpriteRenderer.gameObject.SetActive(false);

            Transform.SetParent(null);

            _trigger.enabled = true;
            IsActivated = true;
            ChangeSortingOrder(false);

            for (int i = 0; i < _guns.Count; i++)
            {
                _guns[i].gameObject.SetActive(true);
            }

            _speed = 0f;
            _velocity = Vector2.zero;
            Body.velocity = Vector2.zero;
            // Computed after SetParent so it uses the current State.
            Order = Level * 100 + State.Order;

            if (BoxIsActive())
                BoxPopAnim();
            OnConfigSetUp(Config);

            SingletonBehaviour<DebugDamageInfo>.Instance.AddPlane(this);
        }

        /// <summary>
        /// Hides the box, recomputes the coefficient sums, then refills the shared _gunStats object
        /// for each gun in turn before that gun's SetUp call.
        /// </summary>
        protected override void OnConfigSetUp(AircraftConfig config)
        {
            base.OnConfigSetUp(config);
            if (_boxSpriteGo != null)
                _boxSpriteGo.SetActive(false);

            _weaponCoefSum = 0f;
            _secondaryWeaponCoef = 0f;
            for (int i = 0; i < _guns.Count; i++)
            {
                if (_guns[i].Primary)
                {
                    _weaponCoefSum += _guns[i].WeaponCoef;
                }
                else
                {
                    _secondaryWeaponCoef += _guns[i].WeaponCoef;
                }
            }

            for (int i = 0; i < _guns.Count; i++)
            {
                CalculateGunStats(i);
                _guns[i].SetUp(_gunStats, this);
            }
        }

        /// <summary>
        /// Adds the damage upgrade share to the base, compounds each active damage booster, then
        /// applies the booster multiplier. E.g. base 100 with upgrade 0.5 gives 150, a 0.2 booster
        /// gives 180, and a multiplier of 2 gives 360.
        /// </summary>
        public static BigInteger GetDPS(BigInteger baseDamage)
        {
            float damageMultiplier = UpgradeData.GetCurrentMultiplier(
                SheetDictionarySingleton<UpgradeConfig, UpgradeConfigManager>.Instance.GetByType(UpgradeType.Damage));
            BigInteger dps = baseDamage + baseDamage.MultiplyByFloat(damageMultiplier);

            List<BoosterConfig> boosters =
                SingletonBehaviour<BoosterController>.Instance.GetActiveBoosters(BoosterType.Damage);
            foreach (BoosterConfig booster in boosters)
            {
                dps += dps.MultiplyByFloat(booster.Value);
            }

            dps = dps.MultiplyByFloat(SingletonBehaviour<DamageBoosterManager>.Instance.CurrentMultiplier);

            return dps;
        }

        /// <summary>
        /// Subtracts proportional reductions: base 1.0 with upgrade 0.1 gives 0.9, then a 0.5
        /// booster gives 0.45.
        /// </summary>
        public static float GetFireRate(float baseFireRate)
        {
            UpgradeConfig upgradeConfig =
                SheetDictionarySingleton<UpgradeConfig, UpgradeConfigManager>.Instance.GetByType(
                    UpgradeType.FireRate);
            float fireRate = baseFireRate - baseFireRate * UpgradeData.GetCurrentMultiplier(upgradeConfig);

            List<BoosterConfig> boosters =
                SingletonBehaviour<BoosterController>.Instance.GetActiveBoosters(BoosterType.FireRate);
            foreach (BoosterConfig booster in boosters)
            {
                fireRate -= fireRate * booster.Value;
            }

            return fireRate;
        }

        private readonly GunStats _gunStats = new GunStats();

        /// <summary>
        /// The upgrade scales the base, but boosters are added as flat amounts: crit chance 0.1
        /// with upgrade 0.5 gives 0.15, and a 0.05 booster makes it 0.2.
        /// </summary>
        public static float GetGunStat(float baseValue, UpgradeType upgradeType, BoosterType boosterType)
        {
            UpgradeConfig upgradeConfig =
                SheetDictionarySingleton<UpgradeConfig, UpgradeConfigManager>.Instance.GetByType(upgradeType);
            float value = baseValue + baseValue * UpgradeData.GetCurrentMultiplier(upgradeConfig);

            List<BoosterConfig>
                boosters = SingletonBehaviour<BoosterController>.Instance.GetActiveBoosters(boosterType);
            foreach (BoosterConfig booster in boosters)
            {
                value += booster.Value;
            }

            return value;
        }

        /// <summary>
        /// Unlike the float overload, each booster here compounds on the running value.
        /// </summary>
        public static BigInteger GetGunStat(BigInteger baseValue, UpgradeType upgradeType, BoosterType boosterType)
        {
            UpgradeConfig upgradeConfig =
                SheetDictionarySingleton<UpgradeConfig, UpgradeConfigManager>.Instance.GetByType(upgradeType);
            BigInteger value = baseValue + baseValue.MultiplyByFloat(UpgradeData.GetCurrentMultiplier(upgradeConfig));
            
            List<BoosterConfig> boosters = SingletonBehaviour<BoosterController>.Instance.GetActiveBoosters(boosterType);
            foreach (BoosterConfig booster in boosters)
            {
                value += value.MultiplyByFloat(booster.Value);
            }

            return value;
        }

        private readonly GunStats _manualControlGunStats = new GunStats();

        /// <summary>
        /// Fills _gunStats for one gun in automatic combat. The FireRate field gets the upgraded
        /// rate from GetFireRate, while per-shot Damage uses the unmodified Config.FireRate.
        /// </summary>
        private void CalculateGunStats(int gunIndex)
        {
            BigInteger dps = GetGunStat(Config.DPS.GetValue(), UpgradeType.Damage, BoosterType.Damage);
            dps = dps.MultiplyByFloat(SingletonBehaviour<DamageBoosterManager>.Instance.CurrentMultiplier);
            float fireRate = GetFireRate(Config.FireRate);
            float critChance = GetGunStat(Config.CritChance, UpgradeType.CritChance, BoosterType.CritChance);
            float critAmount = GetGunStat(Config.CritAmount, UpgradeType.CritAmount, BoosterType.CritAmount);

            _gunStats.DPS = dps;
            _gunStats.Damage = dps.MultiplyByFloat(Config.FireRate);
            _gunStats.FireRate = fireRate;
            _gunStats.CritAmount = critAmount;
            _gunStats.CritChance = critChance;
            _gunStats.ProjectileSpeed = Config.ProjectileSpeed;

            if (_guns[gunIndex].Primary)
            {
                _gunStats.ImpactCoef = _guns[gunIndex].WeaponCoef / _weaponCoefSum;
            }
            else
            {
                _gunStats.ImpactCoef = _guns[gunIndex].WeaponCoef / _secondaryWeaponCoef;
            }

            if (_gunStats.Damage <= 0)
            {
                _gunStats.Damage = 1;
            }
        }

        /// <summary>
        /// Keeps the aircraft at zero scale for 0.15 seconds, switches it to fighting, then
        /// restores full scale.
        /// </summary>
        private IEnumerator AppearingAnimation()
        {
            CachedTransform.localScale = Vector3.zero;
            yield return new WaitForSeconds(0.15f);
            SetAction(AircraftAction.IsFighting);
            CachedTransform.localScale = Vector3.one;
        }

        /// <summary>
        /// Branches in priority order: dragging, fighting, off screen, then anything else, which
        /// holds the body still.
        /// </summary>
        public void Process()
        {
            if (_isDragging)
            {
                // While dragged, only a manually controlled aircraft fires, and not while a boss
                // is appearing; movement comes from ProcessDragging.
                if (CurrentAction == AircraftAction.IsManuallyControlled 
                    && !SingletonBehaviour<WaveController>.Instance.IsBossAppearing)
                {
                    for (int i = 0; i < _guns.Count; i++)
                    {
                        _guns[i].Process(true);
                    }
                }
            }
            else if (CurrentAction == AircraftAction.IsFighting)
            {
                Vector2 pos = CachedTransform.position;
                AircraftMovementConfig movementConfig =
                    SheetSingleton<AircraftMovementConfig, AircraftMovementConfigManager>.Main;

                // The bool cast uses Unity's object test, so a destroyed enemy counts as no
                // target.
                bool useEnemy = (bool)TargetEnemy && !TargetEnemy.Dead;

                float targetSlotX = useEnemy ? TargetEnemy.Position.x : FightingPoint.x;
                // Height follows the enemy's slot plus EnemyOffsetY, not the enemy's own y.
                float targetSlotY = useEnemy ? TargetEnemy.Slot.transform.position.y + EnemyOffsetY : FightingPoint.y;

                Vector2 targetPos = new Vector2(targetSlotX, targetSlotY);

                // Direction eases toward the full gap at the Inertia rate and speed eases toward
                // MaxSpeed at the Acceleration rate, so approach starts slowly after a reset.
                _velocity = Vector3.Lerp(_velocity, targetPos - pos, Time.deltaTime * movementConfig.Inertia);
                _speed = Mathf.Lerp(_speed, movementConfig.MaxSpeed, Time.deltaTime * movementConfig.Acceleration);

                pos += _velocity * Time.deltaTime * _speed;
                pos.y += Mathf.Sin(Time.time * _deviationRate + _deviationOffset.x)
                         * movementConfig.Deviation.y;

                pos.x += Mathf.Sin(Time.time * _deviationRate + _deviationOffset.y) *
                         movementConfig.Deviation.x;

                // Sets the velocity that would carry the body to pos within one physics step.
                Body.velocity = (pos - Body.position) / Time.fixedDeltaTime;

                for (int i = 0; i < _guns.Count; i++)
                {
                    _guns[i].Process();
                }
            }
            else if (CurrentAction == AircraftAction.IsOffScreen)
            {
                // Aims at a point 10 units to the chosen side at the current height, moving at
                // speed 8 and blended in at a rate of 2 per second.
                Vector2 targetPos = (new Vector2(OffScreenSide * 10, Body.position.y) - Body.position)
                    .normalized * 8;
                Body.velocity = Vector2.Lerp(Body.velocity, targetPos,
                    Time.deltaTime * 2f);
            }
            else
            {
                Body.velocity = Vector2.zero;
                _velocity = Vector2.zero;
            }
        }

        /// <summary>
        /// Gives consecutive orders from order + 1 to the listed renderers. Null entries are
        /// skipped without using a number, so order 10 with [null, r] gives r 11.
        /// </summary>
        public void SetTopDownOrder(int order)
        {
            int i = 0;
            foreach (SpriteRenderer spriteRenderer in _topDownSpritesOrder)
            {
                if (spriteRenderer == null)
                {
                    continue;
                }

                spriteRenderer.sortingOrder = order + 1 + i++;
            }
        }

        /// <summary>
        /// Shows the box with the config's sprite and hides the aircraft sprite underneath it.
        /// </summary>
        public void BoxStartAnim(BoxConfig boxConfig)
        {
            _boxSpriteGo.SetActive(true);
            _boxSpriteRenderer.sprite = boxConfig.BoxSprite;
            HideSprite();
            _animator.Play(_boxStartAnim);
        }

        public void BoxPopAnim()
        {
            _animator.Play(_boxOpenAnim);
            StartCoroutine(BoxPopCoroutine());
        }

        /// <summary>
        /// The effect plays at 0.3 s and the box hides at 0.55 s. The main sprite returns only for
        /// inactive aircraft, since active ones draw with the top-down renderer.
        /// </summary>
        private IEnumerator BoxPopCoroutine()
        {
            yield return new WaitForSeconds(0.3f);
            _boxOpenEffect.Play(Transform.position);
            yield return new WaitForSeconds(0.25f);
            _boxSpriteGo.SetActive(false);
            ChangeSortingOrder(false);
            OnBoxOpened?.Invoke();
            if (!IsActivated)
            {
                _mainSpriteRenderer.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Uses activeInHierarchy, so this is also false when a parent object is inactive.
        /// </summary>
        public bool BoxIsActive()
        {
            return _boxSpriteGo.activeInHierarchy;
        }

        public void StartMergeAnimation()
        {
            ChangeSortingOrder(true);
        }

        public void FinishMergeAnimation()
        {
            ChangeSortingOrder(false);
            ReturnToPool();
        }

        /// <summary>
        /// Only inactive aircraft can merge, i.e. those in a slot or a box.
        /// </summary>
        public bool ReadyToBeMerged()
        {
            return !IsActivated;
        }

        /// <summary>
        /// 5 puts the aircraft above others while dragged or merging; 0 is the resting order.
        /// </summary>
        public void ChangeSortingOrder(bool onTop)
        {
            _mainSpriteRenderer.sortingOrder = onTop ? 5 : 0;
        }

        /// <summary>
        /// With the merge area hidden, a drag becomes manual flight: this aircraft takes control
        /// and every other fighting aircraft flies off toward its nearer side (x &lt; 0 goes left).
        /// With the merge area shown, the aircraft goes back to slot state so it can be merged.
        /// </summary>
        public void OnStartDragging()
        {
            Body.velocity = Vector2.zero;
            _isDragging = true;
            if (!SingletonBehaviour<ManualFlightController>.Instance.IsMergeAreaVisible)
            {
                SetAction(AircraftAction.IsManuallyControlled);
                foreach (AircraftBehaviour aircraftBehaviour in SingletonBehaviour<AircraftController>.Instance
                             .Aircrafts)
                {
                    if (aircraftBehaviour == this || aircraftBehaviour.CurrentAction != AircraftAction.IsFighting)
                        continue;

                    aircraftBehaviour.OffScreenSide = aircraftBehaviour.CachedTransform.position.x < 0 ? -1 : 1;
                    aircraftBehaviour.SetAction(AircraftAction.IsOffScreen);
                }
            }
            else
            {
                SetAction(AircraftAction.IsInSlot);
            }

            ChangeSortingOrder(true);
        }

        /// <summary>
        /// Only a manual flight ends here: this aircraft resumes fighting and so does every other
        /// aircraft that was sent off screen.
        /// </summary>
        public void OnStopDragging()
        {
            ChangeSortingOrder(false);
            _isDragging = false;
            if (CurrentAction == AircraftAction.IsManuallyControlled)
            {
                SingletonBehaviour<SideBarMessage>.Instance.HideMessage();
                SetAction(AircraftAction.IsFighting);
                foreach (AircraftBehaviour aircraftBehaviour in SingletonBehaviour<AircraftController>
                             .Instance.Aircrafts)
                {
                    if (aircraftBehaviour == this || aircraftBehaviour.CurrentAction != AircraftAction.IsOffScreen)
                        continue;

                    aircraftBehaviour.SetAction(AircraftAction.IsFighting);
                }
            }
        }

        public void HideSprite()
        {
            _mainSpriteRenderer.gameObject.SetActive(false);
        }

        public SlotInfo Slot { get; set; }

        public Transform Transform => CachedTransform;

        /// <summary>
        /// With the merge area shown, the container eases toward the pointer. Otherwise the body is
        /// driven by velocity: y is capped at 3 and then raised by 1.5, so the plane flies at most
        /// at 4.5 and above the finger, closing the gap ten times per second.
        /// </summary>
        public void ProcessDragging(Vector3 pos, Transform container)
        {
            if (SingletonBehaviour<ManualFlightController>.Instance.IsMergeAreaVisible)
            {
                container.position = Vector3.Lerp(container.position, pos, Time.deltaTime * 35f);
            }
            else
            {
                pos.y = Mathf.Min(pos.y, 3f);

                pos.y += 1.5f;
                Vector2 dif = pos - (Vector3)Body.position;

                Body.velocity = dif * 10f;
            }
        }

        /// <summary>
        /// Yields the guns one by one without handing out the list itself.
        /// </summary>
        public IEnumerable<GunBehaviour> GetGuns()
        {
            foreach (GunBehaviour gun in _guns)
            {
                yield return gun;
            }
        }
    }
}
