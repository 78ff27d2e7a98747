/*
 * Fires enemy projectiles from per-config pools and steps every live one each physics tick. Shoot
 * picks and launches a projectile and records it in _activeProjectiles. DestroyProjectile returns
 * a projectile to its pool and only raises a flag. The list is pruned of unused entries after the
 * next Process loop, never during it.
 */
using System.Collections.Generic;
using GalaxyMerge.Behaviours;
using GalaxyMerge.Configs;
using GalaxyMerge.Managers;
using UnityEngine;

namespace GalaxyMerge.Controllers
{
    public class EnemyProjectileController : BehaviourController<EnemyProjectileBehaviour, EnemyProjectileConfig, EnemyProjectileController>
    {
        /// <summary>
        /// The list starts with room for 50 and grows past that as needed.
        /// </summary>
        private readonly List<EnemyProjectileBehaviour> _activeProjectiles = new(50);

        private bool _hasDestroyedProjectiles;

        public override List<EnemyProjectileConfig> GetConfigs()
        {
            return EnemyProjectileConfigManager.Instance.Items;
        }

        public EnemyProjectileBehaviour Shoot(EnemyProjectileConfig config, Vector2 position, Vector2 velocity)
        {
            var projectile = PickFromPool(config);
            projectile.Launch(position, velocity);
            // The Contains check keeps a pooled instance from being listed twice when it is picked
            // again before the sweep removes it.
            if (!_activeProjectiles.Contains(projectile))
            {
                _activeProjectiles.Add(projectile);
            }
            return projectile;
        }

        // As in ProjectileController, the list is swept after the physics step that destroyed some.
        public void DestroyProjectile(EnemyProjectileBehaviour projectile)
        {
            _hasDestroyedProjectiles = true;
            projectile.ReturnToPool();
        }

        private void FixedUpdate()
        {
            // Process may lead to DestroyProjectile, which only sets the flag, so the list is not
            // changed while it is being iterated.
            foreach (var projectile in _activeProjectiles) projectile.Process();

            if (_hasDestroyedProjectiles)
            {
                // Projectiles whose IsBeingUsed is false are the ones already returned to the
                // pool.
                _activeProjectiles.RemoveAll(p => !p.IsBeingUsed());
                _hasDestroyedProjectiles = false;
            }
        }
    }
}
