/*
 * Supplies the starting wave progress for the profile. Every counter starts at zero, with the wave
 * number and boss index held as SerializedBigInteger so they can grow past int range. ZoneIndex is
 * not set here and keeps its int default of 0.
 */
using System.Numerics;
using GalaxyMerge.Model;

namespace GalaxyMerge.Profile
{
    public class WaveData : ProfileNode<WaveData.WaveDataContainer, WaveData>
    {
        public override WaveDataContainer GetDefaultData()
        {
            return new WaveDataContainer
            {
                NormalWaveMultiplier = 0,
                DifficultWaveMultiplier = 0,
                CurrentWave = new SerializedBigInteger(0),
                WaveIndex = 0,
                BossIndex = new SerializedBigInteger(0),
                CurrentStage = 0,
            };
        }

        [System.Serializable]
        public class WaveDataContainer
        {
            public int NormalWaveMultiplier;
            public int DifficultWaveMultiplier;
            public SerializedBigInteger CurrentWave;
            public int WaveIndex;
            public SerializedBigInteger BossIndex;
            public int ZoneIndex;
            public int CurrentStage;
        }
    }
}
