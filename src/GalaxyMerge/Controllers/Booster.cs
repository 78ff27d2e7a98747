using System;
using GalaxyMerge.Configs;

namespace GalaxyMerge.Controllers
{
    public class Booster
    {
        public BoosterConfig Config;
        public DateTime ActivationTime;
        // Counted in game time while playing; time away is added from ActivationTime on restore.
        public float SecondsActive;
    }
}
