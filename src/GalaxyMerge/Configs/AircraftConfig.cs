/*
 * Serializable per-aircraft data row keyed by the inherited Id, holding level, name, gold and gem
 * prices, firing, damage and crit stats, and two integer fields.
 */
using GalaxyMerge.Model;
using System;

namespace GalaxyMerge.Configs {
    [Serializable]
    public class AircraftConfig : Config {
        public int Level;
        public string AircraftName;
        public SerializedBigInteger GoldPrice;
        public SerializedBigInteger GemPrice;
        public float FireRate;
        public float ProjectileSpeed;
        public SerializedBigInteger DPS;
        public float PriceMultiplier;
        public float CritChance;
        public float CritAmount;
        public int FreeAircraft;
        public int SuggestedAircraft;
    }
}
