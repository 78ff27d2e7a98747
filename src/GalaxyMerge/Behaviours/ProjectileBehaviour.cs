/*
 * A player shot that flies at a constant velocity and detects hits by raycast rather than by
 * collision. Launch stores the direction, speed, damage and crit flag. Each fixed step, Process
 * asks EnemyController for the nearest enemy along that direction, deals the damage and returns
 * the shot to ProjectileController.
 */
using GalaxyMerge.Configs;
using GalaxyMerge.Controllers;
using GalaxyMerge.Utils;
using UnityEngine;
using BigInteger = System.Numerics.BigInteger;

namespace GalaxyMerge.Behaviours
{
    public class ProjectileBehaviour : PooledBehaviour<ProjectileConfig>
    {
        private Vector2 _direction;
        private float _speed;
        private BigInteger _damage;
        private bool _crit;

        public void Launch(Vector2 position, Vector2 direction, float speed, BigInteger damage, bool crit)
        {
            CachedTransform.position = position;
            _direction = direction;
            _speed = speed;
            _damage = damage;
            _crit = crit;
            Body.velocity = direction * speed;
        }

        // Hits the closest living enemy that lies within this physics step's flight.
        public void Process()
        {
            if (!IsActive()) return;

            var enemy = SingletonBehaviour<EnemyController>.Instance
                .RaycastClosestEnemy(CachedTransform.position, _direction, out var hit);
            // The hit must lie within one step's travel: a speed of 30 with a 0.02 s step reaches
            // 0.6 units, and farther or dead enemies are left alone.
            if (enemy == null || enemy.Dead || hit.distance > _speed * Time.fixedDeltaTime) return;

            enemy.TakeDamage(_damage, _crit);
            SingletonBehaviour<ProjectileController>.Instance.DestroyProjectile(this);
        }

        public bool IsActive()
        {
            return IsBeingUsed();
        }
    }
}
