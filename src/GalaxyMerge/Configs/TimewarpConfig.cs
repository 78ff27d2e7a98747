/*
 * Serializable timewarp row: name, integer price, float hours and icon.
 */
using GalaxyMerge.Model;
using System;
using UnityEngine;

namespace GalaxyMerge.Configs {
    [Serializable]
    public class TimewarpConfig : Config {
        public string Name;
        public int Price;
        public float Hours;
        public Sprite Icon;
    }
}
