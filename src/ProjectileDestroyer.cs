using GalaxyMerge.Behaviours;
using GalaxyMerge.Controllers;
using GalaxyMerge.Utils;
using UnityEngine;

/// <summary>
/// When a trigger catches either a player or an enemy projectile, returns it to its pool and
/// removes it from its controller.
/// </summary>
public class ProjectileDestroyer : MonoBehaviour {
    private void OnTriggerEnter2D(Collider2D other) {
        var projectile = other.GetComponent<ProjectileBehaviour>();
        if (projectile) {
            projectile.ReturnToPool();
            SingletonBehaviour<ProjectileController>.Instance.DestroyProjectile(projectile);
        }

        // This check is independent of the one above, so an object with both components is handled
        // by both.
        var enemyProjectile = other.GetComponent<EnemyProjectileBehaviour>();
        if (enemyProjectile) {
            enemyProjectile.ReturnToPool();
            SingletonBehaviour<EnemyProjectileController>.Instance.DestroyProjectile(enemyProjectile);
        }
    }
}
