/*
 * Serializable config row with no fields beyond the inherited Id.
 */
using GalaxyMerge.Model;
using System;

namespace GalaxyMerge.Configs {
    [Serializable]
    public class FirePatternConfig : Config { }
}
