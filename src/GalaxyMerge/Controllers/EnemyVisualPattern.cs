using System;

namespace GalaxyMerge.Controllers
{
    // The EnemyVisualConfig ids of one stage's skins.
    [Serializable]
    public class EnemyVisualPattern
    {
        public string Small;
        public string Medium;
        public string Big;
        public string Boss;
    }
}
