/*
 * Registers an empty node, so the first read of Data on a new profile stores an empty JSON object
 * under the container's type name.
 */
using GalaxyMerge.Controllers;
using SwiftMerger;
using System;
using UnityEngine;

namespace GalaxyMerge.Profile
{
    public class ManualFlightData : ProfileNode<ManualFlightData.ManualFlightDataContainer, ManualFlightData>
    {
        public override ManualFlightDataContainer GetDefaultData()
        {
            return new ManualFlightDataContainer();
        }

        [Serializable]
        public class ManualFlightDataContainer
        {
           
        }
    }
}
