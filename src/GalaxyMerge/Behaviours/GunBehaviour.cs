/*
 * Fires one gun of an aircraft on a timer. SetUp takes a private copy of the owner's stats.
 * Process counts frame time and calls Fire once the delay has passed. Fire rolls a capped critical
 * hit and launches a projectile straight up through ProjectileController. Init must run before
 * Fire so that the projectile config is set.
 */
using GalaxyMerge.Configs;
using GalaxyMerge.Controllers;
using GalaxyMerge.Managers;
using GalaxyMerge.Utils;
using UnityEngine;

namespace GalaxyMerge.Behaviours
{
    public class GunBehaviour : MonoBehaviour
    {
        public bool Primary = true;
        public float WeaponCoef = 1f;

        private ProjectileConfig _projectile;
        private GunStats _stats;
        private float _timer;

        // Every gun fires the first configured projectile.
        public void Init()
        {
            _projectile = ProjectileConfigManager.Instance.Items[0];
        }

        // The owner reuses one GunStats instance for all its guns, so the values are copied.
        public void SetUp(GunStats stats, AircraftBehaviour owner)
        {
            _stats = stats.Copy();
            if (owner.CurrentAction == AircraftAction.IsManuallyControlled)
            {
                Debug.Log($"Manual flight: {owner.Config.Id} fires {_stats.Damage.MultiplyByFloat(_stats.ImpactCoef)} a shot");
            }
        }

        // FireRate is the delay between shots; manual flight shortens it by FireRateMultiplier.
        public void Process(bool manual = false)
        {
            // This counts frame time, not fixed steps, and the leftover past the delay is dropped
            // on reset. In manual flight, FireRate 0.5 with a multiplier of 2 gives a 0.25 s
            // delay.
            _timer += Time.deltaTime;
            var delay = manual ? _stats.FireRate / ManualFlightConfigManager.Main.FireRateMultiplier : _stats.FireRate;
            if (_timer < delay) return;

            _timer = 0f;
            Fire();
        }

        private void Fire()
        {
            var global = GlobalConfigManager.Main;
            var damage = _stats.Damage.MultiplyByFloat(_stats.ImpactCoef);
            // Crit chance is capped by the global maximum, so CritChance 0.8 under a cap of 0.5
            // crits half the time; the crit multiplier is capped the same way.
            var crit = Random.value < Mathf.Min(_stats.CritChance, global.MaxCritChanceValue);
            if (crit)
            {
                damage = damage.MultiplyByFloat(Mathf.Min(_stats.CritAmount, global.MaxCritAmountValue));
            }

            // A zero or negative result becomes 1, so every shot deals some damage.
            if (damage <= 0)
            {
                damage = 1;
            }

            SingletonBehaviour<ProjectileController>.Instance.PickProjectile(_projectile)
                .Launch(transform.position, new Vector2(0f, 1f), _stats.ProjectileSpeed, damage, crit);
        }
    }
}
