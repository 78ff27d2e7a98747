/*
 * Stores a single float Duration for the damage booster, zero for a new profile, under its
 * container class name like every other node.
 */
using System;
using GalaxyMerge.Configs;
using GalaxyMerge.Controllers;
using GalaxyMerge.Utils;
using UnityEngine;
using Random = System.Random;

namespace GalaxyMerge.Profile
{
    public class DamageBoosterData : ProfileNode<DamageBoosterData.DamageBoosterDataContainer, DamageBoosterData>
    {
        public override DamageBoosterDataContainer GetDefaultData()
        {
            return new DamageBoosterDataContainer
            {
                Duration = 0
            };
        }

        [Serializable]
        public class DamageBoosterDataContainer
        {
            public float Duration;
        }
    }
}
