using System;

namespace GalaxyMerge.Utils
{
    [Serializable]
    public class RandomFloat
    {
        public float Min;
        public float Max;

        // A new sample on every read.
        public float Value => UnityEngine.Random.Range(Min, Max);
    }
}
