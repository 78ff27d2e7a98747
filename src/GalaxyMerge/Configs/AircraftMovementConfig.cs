/*
 * Serializable aircraft movement settings keyed by the inherited Id. Inertia and DeviationOffset
 * start at 2.
 */
using System;
using UnityEngine;

namespace GalaxyMerge.Configs {
    [Serializable]
    public class AircraftMovementConfig : Config {
        public float Inertia = 2f;
        public float Acceleration;
        public Vector2 Deviation;
        public float DeviationOffset = 2f;
        public float MaxSpeed;
    }
}
