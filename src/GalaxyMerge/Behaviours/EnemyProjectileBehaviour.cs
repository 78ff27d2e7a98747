/*
 * A pooled enemy shot that flies at a fixed velocity until it touches an aircraft, then goes back
 * to EnemyProjectileController.
 */
using GalaxyMerge.Configs;
using GalaxyMerge.Controllers;
using GalaxyMerge.Utils;
using UnityEngine;

namespace GalaxyMerge.Behaviours
{
    public class EnemyProjectileBehaviour : PooledBehaviour<EnemyProjectileConfig>
    {
        private Vector2 _velocity;

        public void Launch(Vector2 position, Vector2 velocity)
        {
            CachedTransform.position = position;
            _velocity = velocity;
            Body.velocity = velocity;
        }

        public void Process()
        {
            // The stored velocity is reapplied on every call, so collisions never bend the shot's
            // path.
            Body.velocity = _velocity;
        }

        // A shot that reaches an aircraft is spent (aircraft take no damage).
        private void OnTriggerEnter2D(Collider2D other)
        {
            // GetComponentInParent lets a collider on any child of an aircraft count, and only a
            // shot still in use is returned.
            if (IsBeingUsed() && other.GetComponentInParent<AircraftBehaviour>())
            {
                SingletonBehaviour<EnemyProjectileController>.Instance.DestroyProjectile(this);
            }
        }
    }
}
