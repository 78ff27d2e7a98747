/*
 * Tracks projectiles taken from the pool and advances them once per physics step. PickProjectile
 * adds a pooled behaviour to the active list. DestroyProjectile returns one to the pool and raises
 * a flag. FixedUpdate calls Process on each listed projectile, then prunes inactive ones only when
 * that flag is set.
 */
using System.Collections.Generic;
using GalaxyMerge.Behaviours;
using GalaxyMerge.Configs;
using GalaxyMerge.Managers;
using UnityEngine;

namespace GalaxyMerge.Controllers
{
    public class ProjectileController : BehaviourController<ProjectileBehaviour, ProjectileConfig, ProjectileController>
    {
        private readonly List<ProjectileBehaviour> _activeProjectiles = new(100);

        private bool _hasDestroyedProjectiles;

        public override List<ProjectileConfig> GetConfigs()
        {
            return ProjectileConfigManager.Instance.Items;
        }

        public ProjectileBehaviour PickProjectile(ProjectileConfig config)
        {
            var behaviour = PickFromPool(config);
            // One returned to the pool since the last sweep may still be listed.
            if (!_activeProjectiles.Contains(behaviour))
            {
                _activeProjectiles.Add(behaviour);
            }
            return behaviour;
        }

        public void DestroyProjectile(ProjectileBehaviour projectileBehaviour)
        {
            _hasDestroyedProjectiles = true;
            projectileBehaviour.ReturnToPool();
        }

        private void FixedUpdate()
        {
            foreach (var projectile in _activeProjectiles) projectile.Process();

            if (_hasDestroyedProjectiles)
            {
                // Pruning runs after the loop. A projectile destroyed during the foreach only sets
                // the flag, so the list is not changed while it is being iterated.
                _activeProjectiles.RemoveAll(p => !p.IsActive());
                _hasDestroyedProjectiles = false;
            }
        }
    }
}
