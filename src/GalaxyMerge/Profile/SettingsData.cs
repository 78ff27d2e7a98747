/*
 * Stores the sound and music toggles, both on for a new profile.
 */
using System;

namespace GalaxyMerge.Profile
{
    public class SettingsData : ProfileNode<SettingsData.BasicDataContainer, SettingsData>
    {
        public override BasicDataContainer GetDefaultData()
        {
            return new BasicDataContainer()
            {
                EnableMusic = true,
                EnableSound = true,
            };
        }

        [Serializable]
        public class BasicDataContainer
        {
            public bool EnableSound;
            public bool EnableMusic;
        }
    }
}
