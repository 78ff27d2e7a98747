/*
 * Serializable config row with no fields beyond the inherited Id.
 */
using System;
using UnityEngine;

namespace GalaxyMerge.Configs {
    [Serializable]
    public class ProjectileConfig : Config { }
}
