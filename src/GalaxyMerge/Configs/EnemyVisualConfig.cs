/*
 * Serializable enemy visual row holding one prefab reference.
 */
using System;
using UnityEngine;

namespace GalaxyMerge.Configs {
    [Serializable]
    public class EnemyVisualConfig : Config {
        public GameObject prefab;
    }
}
