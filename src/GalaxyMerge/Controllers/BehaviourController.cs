/*
 * Keeps one pool of pooled behaviours for each config, keyed by the config's Id, for subclasses
 * that list their configs through GetConfigs. Init creates every pool up front. PickFromPool later
 * takes an instance from the matching pool and hands it the config before returning it. GetPool
 * also creates a pool on first request, so a config that appears after Init still gets one. Each
 * pool builds its instances from the prefab whose GameObject name equals the config Id, and
 * parents them under this controller.
 */
using System.Collections.Generic;
using GalaxyMerge.Behaviours;
using GalaxyMerge.Configs;
using GalaxyMerge.Utils;
using UnityEngine;

namespace GalaxyMerge.Controllers
{
    /// <summary>
    /// One pool per config; each config's prefab is the one in _prefabs named after its Id.
    /// </summary>
    public abstract class BehaviourController<TBehaviour, TConfig, TSelf> : SingletonController<TSelf>, IGlobalControllerListener
        where TBehaviour : PooledBehaviour<TConfig>
        where TConfig : Config
        where TSelf : BehaviourController<TBehaviour, TConfig, TSelf>
    {
        /// <summary>
        /// Prefabs are matched to configs by GameObject name, so renaming a prefab breaks its
        /// match.
        /// </summary>
        [SerializeField] private List<TBehaviour> _prefabs = new List<TBehaviour>();
        [SerializeField] private int _poolCapacity = 20;

        private readonly Dictionary<string, Pool<TBehaviour>> _pools = new Dictionary<string, Pool<TBehaviour>>();

        public abstract List<TConfig> GetConfigs();

        public virtual void Init(GlobalController controller)
        {
            foreach (var config in GetConfigs())
            {
                GetPool(config);
            }
        }

        public virtual void Prepare()
        {
        }

        public virtual void DoUpdate()
        {
        }

        public virtual void SaveProfile()
        {
        }

        public TBehaviour GetPrefab(TConfig config)
        {
            // This is a linear search by name, and the first prefab with a matching name wins.
            var prefab = _prefabs.Find(p => p.name == config.Id);
            if (prefab == null)
            {
                Debug.LogError(GetType().Name + ": no prefab named " + config.Id);
            }

            return prefab;
        }

        public TBehaviour PickFromPool(TConfig config)
        {
            var behaviour = GetPool(config).Pick();
            // SetConfig runs on every pick, so a reused instance always takes the config it is
            // picked for.
            behaviour.SetConfig(config);
            return behaviour;
        }

        // Pools are keyed by Id, so configs reloaded from the sheet keep their pools.
        private Pool<TBehaviour> GetPool(TConfig config)
        {
            if (!_pools.TryGetValue(config.Id, out var pool))
            {
                var prefab = GetPrefab(config);
                // The lambda captures this prefab. The capacity is read once when the pool is
                // built, so later changes to _poolCapacity leave existing pools as they are.
                pool = new Pool<TBehaviour>(() => CreateInstance(prefab), _poolCapacity);
                _pools.Add(config.Id, pool);
            }

            return pool;
        }

        // Created inactive: the pool activates it when it hands it out.
        private TBehaviour CreateInstance(TBehaviour prefab)
        {
            var instance = Instantiate(prefab, transform);
            instance.gameObject.SetActive(false);
            return instance;
        }
    }
}
