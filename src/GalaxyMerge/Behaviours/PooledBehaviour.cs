/*
 * Base for pooled physics objects that carry a config of type TConfig. Init caches the transform
 * and the Rigidbody2D, so it must run before CachedTransform or Body is used. SetConfig stores the
 * config before calling the OnConfigSetUp hook.
 */
using GalaxyMerge.Utils;
using UnityEngine;

namespace GalaxyMerge.Behaviours
{
    /// <summary>
    /// An object is in use while it is active; returning it to the pool deactivates it.
    /// </summary>
    public abstract class PooledBehaviour<TConfig> : MonoBehaviour, IPoolable
    {
        public TConfig Config { get; private set; }
        public Transform CachedTransform { get; private set; }
        public Rigidbody2D Body { get; private set; }

        public virtual void Init()
        {
            CachedTransform = transform;
            Body = GetComponent<Rigidbody2D>();
        }

        public void SetConfig(TConfig config)
        {
            Config = config;
            OnConfigSetUp(config);
        }

        protected virtual void OnConfigSetUp(TConfig config)
        {
        }

        public bool IsBeingUsed()
        {
            return gameObject.activeSelf;
        }

        public virtual void PickFromPool()
        {
            gameObject.SetActive(true);
        }

        public virtual void ReturnToPool()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Goes through the virtual ReturnToPool, so subclass clean-up such as an enemy dropping
        /// its skin also runs here.
        /// </summary>
        public void Reset()
        {
            ReturnToPool();
        }
    }
}
