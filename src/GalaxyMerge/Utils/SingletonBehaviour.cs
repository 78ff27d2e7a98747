using UnityEngine;

namespace GalaxyMerge.Utils
{
    public class SingletonBehaviour<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance;

        // Falls back to a scene search, because a subclass may hide Awake (CameraBehaviour) or be
        // asked for before its own Awake has run.
        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<T>();
                }

                return _instance;
            }
        }

        protected virtual void Awake()
        {
            _instance = this as T;
        }
    }
}
