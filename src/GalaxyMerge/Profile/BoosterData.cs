/*
 * Records which boosters are active and when each was switched on. Times are stored as
 * DateTime.ToString text, which GetSecondsSince reads back with DateTime.TryParse. ActivateBooster
 * appends a state and calls Save, which writes nothing while the tutorial step is 7 or lower;
 * GetBoosterState finds a state by config id.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using GalaxyMerge.Configs;
using GalaxyMerge.Controllers;
using GalaxyMerge.Utils;
using UnityEngine;

namespace GalaxyMerge.Profile
{
    public class BoosterData : ProfileNode<BoosterData.BoosterDataContainer, BoosterData>
    {
        public override BoosterDataContainer GetDefaultData()
        {
            return new BoosterDataContainer
            {
                ActiveBoosters = new List<BoosterState>(),
                LastSpawnTime = DateTime.Now.ToString(),
            };
        }

        public static void ActivateBooster(Booster booster)
        {
            var boosterState = new BoosterState
            {
                Id = booster.Config.Id,
                ActivationTime = booster.ActivationTime.ToString()
            };

            // No check for an existing state with the same id is made, so activating twice keeps
            // two entries and GetBoosterState returns the earlier one.
            Data.ActiveBoosters.Add(boosterState);

            Save();
        }

        public static BoosterState GetBoosterState(BoosterConfig boosterConfig)
        {
            foreach (var boosterState in Data.ActiveBoosters)
            {
                if (boosterState.Id == boosterConfig.Id) return boosterState;
            }

            // Null means no activation is recorded for this config id.
            return null;
        }

        [Serializable]
        public class BoosterDataContainer
        {
            public string LastSpawnTime;
            public List<BoosterState> ActiveBoosters;
        }

        [Serializable]
        public class BoosterState
        {
            public string Id;
            public string ActivationTime;
        }
    }
}
