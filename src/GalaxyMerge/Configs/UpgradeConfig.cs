/*
 * Serializable upgrade row keyed by the inherited Id, holding an UpgradeType, base price, gold
 * price multiplier, text, icon, max level and a FloatRange. It also carries a SerializedBigInteger
 * price array and a float multiplier array.
 */
using System;
using GalaxyMerge.Model;
using GalaxyMerge.Utils;

namespace GalaxyMerge.Configs {
    [Serializable]
    public class UpgradeConfig : Config {
        public UpgradeType UpgradeType;
        public SerializedBigInteger BasePrice;
        public SerializedBigInteger GoldPriceMultiplier;
        public string Name;
        public string Description;
        public UnityEngine.Sprite Icon;
        public int MaxLevel;
        public FloatRange MultiplierRange;
        public SerializedBigInteger[] Prices;
        public float[] Multipliers;
    }
}
