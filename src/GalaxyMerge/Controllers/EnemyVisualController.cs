/*
 * Hands out enemy skins from pools keyed by skin Id, and creates each pool the first time its Id
 * is asked for. A pool instantiates the prefab named by EnemyVisualConfigManager under this
 * object, inactive, and makes sure the instance carries an EnemyVisualBehaviour.
 */
using System.Collections.Generic;
using GalaxyMerge.Behaviours;
using GalaxyMerge.Configs;
using GalaxyMerge.Utils;
using UnityEngine;

namespace GalaxyMerge.Controllers
{
    public class EnemyVisualController : SingletonBehaviour<EnemyVisualController>
    {
        // One pattern per stage.
        public List<EnemyVisualPattern> EnemyVisualPatterns = new List<EnemyVisualPattern>();

        [SerializeField] private int _poolCapacity = 10;

        private readonly Dictionary<string, Pool<EnemyVisualBehaviour>> _pools =
            new Dictionary<string, Pool<EnemyVisualBehaviour>>();

        public EnemyVisualBehaviour PickSkin(string skinId)
        {
            if (!_pools.TryGetValue(skinId, out var pool))
            {
                // The config lookup happens only when the Id has no pool yet.
                var prefab = EnemyVisualConfigManager.Instance.GetById(skinId).prefab;
                pool = new Pool<EnemyVisualBehaviour>(() => CreateSkin(prefab), _poolCapacity);
                _pools.Add(skinId, pool);
            }

            return pool.Pick();
        }

        private EnemyVisualBehaviour CreateSkin(GameObject prefab)
        {
            var skin = Instantiate(prefab, transform);
            skin.SetActive(false);
            var visual = skin.GetComponent<EnemyVisualBehaviour>();
            // A prefab without the component gets one added, so every skin can be pooled the same
            // way.
            return visual != null ? visual : skin.AddComponent<EnemyVisualBehaviour>();
        }
    }
}
