/*
 * Serializable daily login reward row: day number, RewardType, float amount, reward id,
 * description, and plain and effect prefabs.
 */
using System;
using UnityEngine;

namespace GalaxyMerge.Configs {
    [Serializable]
    public class DailyLoginConfig : Config {
        public int Day;
        public RewardType RewardType;
        public float Amount;
        public string RewardId;
        public string Description;
        public GameObject Prefab;
        public GameObject PrefabWithEffect;
    }
}
