/*
 * Serializable booster row keyed by the inherited Id: icon, numeric value, integer duration with
 * its unit label, amount, display text, BoosterType and a Spawnable integer.
 */
using GalaxyMerge.Model;
using System;
using UnityEngine;

namespace GalaxyMerge.Configs {
    [Serializable]
    public class BoosterConfig : Config {
        public Sprite Icon;
        public float Value;
        public int Duration;
        public SerializedBigInteger Amount;

        public string Name;
        public string Desc;
        public string DurationUnitName;

        public BoosterType Type;
        public int Spawnable;
    }
}
