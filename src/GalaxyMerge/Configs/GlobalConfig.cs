/*
 * Serializable row of game-wide tuning values keyed by the inherited Id. It covers starting gold
 * and gems, version numbers, boss and wave timing, crit caps, offline earnings, free upgrades and
 * drops, damage boosters, gem prices, selling percentage, interstitial cadence and booster
 * spawning. Field initializers give most fields defaults. The exceptions are ProVersion, the
 * starting currencies, both versions and the hangar sprite, which start at their type defaults.
 */
using System;
using GalaxyMerge.Model;
using UnityEngine;

namespace GalaxyMerge.Configs {
    [Serializable]
    public class GlobalConfig : Config {
        public bool ProVersion;
        public SerializedBigInteger StartGold;
        public SerializedBigInteger StartGems;
        public int Version;
        public float ApplicationVersion;
        public float BossCooldown=30f;
        public float WaveStartDelay = 3;
        public float WaveMultiplier = 2.25f;
        public float WaveMultiplierX = 4.5f;
        public float MaxCritChanceValue = 1;
        public float MaxCritAmountValue = 10;
        public Sprite ReturnAircraftToHangarSprite;
        public int AircraftForAdCooldown = 5;
        public float FreeDropFrequency = 25;
        public int OfflineEarningsGemDoublePrice = 2;
        public int OfflineEarningsGemDoubleMultiplier = 3;
        /// <summary>
        /// The units differ: the delay is in minutes and the cap is in hours, so the defaults are a
        /// 60-minute delay and a 4-hour cap.
        /// </summary>
        public int OfflineEarningsDelayMinutes = 60;
        public int OfflineEarningsMaxHours = 4;
        public float OfflineEarningsMultiplier = 0.5f;
        public int FreeUpgradeGemPrice = 2;
        public int FreeUpgradeFrequency = 2;
        public int FreeUpgradeLevelsAmount = 2;
        public int MaxLevel = 15;
        public float DamageBoosterAdTime = 30f;
        public float DamageBoosterGemTime = 120f;
        public float DamageBoosterMultiplyTime = 120f;
        public int DamageBoosterGemPrice = 3;
        public int AdditionalAircraftGemPrice = 1;
        public float AircraftSellingPercentage = 0.2f;
        public int ShopOpensToShowInterstitial = 3;
        public float TutorBossHP = 30f;
        public float BoosterFloatingDuration = 5f;
        public float BoosterSpawnFrequency = 60f;
    }
}
