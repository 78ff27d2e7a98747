using GalaxyMerge.Behaviours;
using GalaxyMerge.Controllers;
using GalaxyMerge.Utils;
using UnityEngine;

/// <summary>
/// Trigger zone that returns any player or enemy projectile entering it to its pool, then removes
/// it from its controller.
/// </summary>
public class ProjectileDestroyer : MonoBehaviour {
    private void OnTriggerEnter2D(Collider2D other) {
        var shp = other.GetComponent<ProjectileBehaviour>();
        if (shp) {
            shp.ReturnToPool();
            SingletonBehaviour<ProjectileController>.Instance.DestroyProjectile(shp);
        }

        var shpEnemy = other.GetComponent<EnemyProjectileBehaviour>();
        if (shpEnemy) {
            shpEnemy.ReturnToPool();
            SingletonBehaviour<EnemyProjectileController>.Instance.DestroyProjectile(shpEnemy);
        }
    }
}
