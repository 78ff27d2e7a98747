/*
 * A min and max pair. Evaluate lerps between them with t clamped to 0..1; for example, 2..6 at 0.5
 * gives 4.
 */
using System;
using UnityEngine;

namespace GalaxyMerge.Utils
{
    [Serializable]
    public class FloatRange
    {
        public float Min;
        public float Max;

        public float Evaluate(float t)
        {
            return Mathf.Lerp(Min, Max, t);
        }
    }
}
