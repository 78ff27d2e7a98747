/*
 * Drives one pooled enemy through its life. Process steps with Time.fixedDeltaTime: the enemy
 * flies in to its EnemySlot, then follows the slot and fires downward. TakeDamage pays out gold,
 * shows a damage number and flashes the skin. At zero hp, Die either returns the enemy at once or,
 * for a boss, shakes the camera and delays the kill. A failed boss leaves through
 * PlayFlyingAwayAnim instead. The skin (EnemyVisualBehaviour) is attached after picking and
 * detached on every path back to the pool.
 */
using System;
using System.Collections;
using GalaxyMerge.Configs;
using GalaxyMerge.Controllers;
using GalaxyMerge.Managers;
using GalaxyMerge.Utils;
using UnityEngine;
using BigInteger = System.Numerics.BigInteger;

namespace GalaxyMerge.Behaviours
{
    public class EnemyBehaviour : PooledBehaviour<EnemyConfig>
    {
        /// <summary>
        /// Appear speed in units per second; with a fixed step of 0.02 s, an enemy closer than 0.4
        /// units to its slot lands there in one step.
        /// </summary>
        [SerializeField] private float _appearSpeed = 20f;
        [SerializeField] private float _followSharpness = 5f;
        [SerializeField] private float _hitFlashDuration = 0.1f;
        [SerializeField] private Color _damageTextColor = Color.white;
        [SerializeField] private Color _critTextColor = Color.yellow;
        [SerializeField] private float _critTextSize = 1.5f;
        [SerializeField] private float _bossDeathDuration = 1f;
        [SerializeField] private float _bossShakeStrength = 2f;
        [SerializeField] private float _flyAwayDistance = 25f;

        private EnemyVisualBehaviour _visualBehaviour;
        /// <summary>
        /// Kept so that a skin attached later gets the same sorting order.
        /// </summary>
        private int _order;
        private float _fireTimer;
        private bool _flyingAway;

        // False once a failed boss starts flying away: it then neither moves, fires nor takes hits.
        public bool IsMoving { get; set; }
        public bool IsAppearing { get; private set; }
        public bool Dead { get; private set; }
        public BigInteger Hp { get; set; }
        public BigInteger CurrentHp { get; set; }
        public Vector2 Position => Body.position;
        public EnemySlot Slot { get; set; }

        public EnemyVisualBehaviour VisualBehaviour
        {
            get => _visualBehaviour;
            set
            {
                _visualBehaviour = value;
                _visualBehaviour.SetOrder(_order);
            }
        }

        public override void PickFromPool()
        {
            base.PickFromPool();
            // A reused enemy starts out appearing and alive again, with a fresh fire timer and
            // fly-away flag.
            IsAppearing = true;
            Dead = false;
            _fireTimer = 0f;
            _flyingAway = false;
        }

        // Enemies cleared without being killed still hold their skin.
        public override void ReturnToPool()
        {
            if (_visualBehaviour != null)
            {
                _visualBehaviour.Reset();
                _visualBehaviour = null;
            }

            base.ReturnToPool();
        }

        public void SetOrder(int order)
        {
            _order = order;
            if (_visualBehaviour != null)
            {
                _visualBehaviour.SetOrder(order);
            }
        }

        // Flies to its slot (appearing), then follows the slot and fires down.
        public void Process()
        {
            // A stopped enemy, or a dead boss waiting out its death delay, gets no new velocity
            // here.
            if (!IsMoving || Dead) return;

            Vector2 target = Slot.transform.position;
            var offset = target - Body.position;
            if (IsAppearing)
            {
                // Within one step's travel, the velocity is set to cover the remaining offset
                // exactly in that step, which ends the appear phase.
                if (Vector3.Distance(target, Body.position) <= _appearSpeed * Time.fixedDeltaTime)
                {
                    IsAppearing = false;
                    Body.velocity = offset / Time.fixedDeltaTime;
                }
                else
                {
                    Body.velocity = offset.normalized * _appearSpeed;
                }

                // No firing happens while appearing.
                return;
            }

            // Velocity is proportional to the offset, so an enemy 0.2 units away with sharpness 5
            // moves at 1 unit per second and slows as it closes in.
            Body.velocity = offset * _followSharpness;
            Fire();
        }

        // FireRate is the delay between shots; every enemy fires the first configured projectile.
        private void Fire()
        {
            // A zero or negative FireRate means the enemy never fires.
            if (Config.FireRate <= 0f) return;

            // The timer counts fixed steps, so FireRate 1.5 with 0.02 s steps fires about every 75
            // steps; any leftover is dropped when the timer resets.
            _fireTimer += Time.fixedDeltaTime;
            if (_fireTimer < Config.FireRate) return;

            _fireTimer = 0f;
            SingletonBehaviour<EnemyProjectileController>.Instance
                .Shoot(EnemyProjectileConfigManager.Instance.Items[0], Position, Vector2.down * Config.ProjectileSpeed);
        }

        // Gold earned equals the damage dealt.
        public void TakeDamage(BigInteger damage, bool crit)
        {
            // Hits on dead or non-moving enemies earn nothing.
            if (Dead || !IsMoving) return;

            // Gold counts the full damage even past the remaining hp: 50 damage on 30 hp pays 50
            // and kills.
            SingletonBehaviour<ShopManager>.Instance.Gold += damage;
            SingletonBehaviour<GoldEarningController>.Instance.AddTotalGold(damage);
            SingletonBehaviour<DebugDamageInfo>.Instance.CurrentDamage += damage;
            SingletonBehaviour<TextDropController>.Instance.DropText(damage.ToPrettyString(),
                crit ? _critTextColor : _damageTextColor, CachedTransform.position, new Vector2(0f, 1f),
                crit ? _critTextSize : 1f);
            _visualBehaviour.Flash(SingletonBehaviour<EnemyController>.Instance.EnemyDamageMat, _hitFlashDuration);

            // Clamped at zero so CurrentHp never goes negative and the equality test catches every
            // kill.
            CurrentHp = BigInteger.Max(CurrentHp - damage, 0);
            if (CurrentHp == 0)
            {
                Die();
            }
        }

        // A boss plays its death (camera shake) before it leaves, and cannot fail meanwhile.
        private void Die()
        {
            // Dead is set first so that Process and further hits ignore the enemy during a boss
            // death delay.
            Dead = true;
            Body.velocity = Vector2.zero;
            SingletonBehaviour<EnemyController>.Instance.GoldEarnEffect.Play(CachedTransform.position);

            var waves = SingletonBehaviour<WaveController>.Instance;
            // This applies only when the current wave is a boss wave; any other enemy leaves at
            // once.
            if (waves.CurrentWave != null && waves.CurrentWave.IsBoss)
            {
                waves.BossIsDead = true;
                waves.OnBossDeathAnimStarted();
                Debug.Log("Boss killed: camera shakes");
                SingletonBehaviour<CameraBehaviour>.Instance.ShakeCamera(_bossDeathDuration, _bossShakeStrength);
                StartCoroutine(KillAfter(_bossDeathDuration));
            }
            else
            {
                Kill();
            }
        }

        private IEnumerator KillAfter(float delay)
        {
            yield return new WaitForSeconds(delay);
            Kill();
        }

        // OnKillEnemy gives the skin back, so ReturnToPool has none left to reset.
        private void Kill()
        {
            SingletonBehaviour<EnemyController>.Instance.OnKillEnemy(this);
            _visualBehaviour = null;
            ReturnToPool();
        }

        // The wave controller asks every frame once the timer is out: only the first call flies.
        public void PlayFlyingAwayAnim(float duration, Action onComplete)
        {
            if (_flyingAway) return;

            _flyingAway = true;
            StartCoroutine(FlyAway(duration, onComplete));
        }

        // Leaves downwards, the way a boss came in.
        private IEnumerator FlyAway(float duration, Action onComplete)
        {
            Debug.Log("Boss timer ran out: boss flies away");
            // The speed makes the drop cover _flyAwayDistance in the given duration, so 25 units
            // over 2.5 s is 10 units per second.
            Body.velocity = Vector2.down * (_flyAwayDistance / duration);
            yield return new WaitForSeconds(duration);
            Body.velocity = Vector2.zero;
            // The callback runs only after the full duration has passed.
            onComplete();
        }
    }
}
