using System;

namespace GalaxyMerge.Controllers
{
    /// <summary>
    /// The EnemyVisualConfig ids of one stage's skins.
    /// </summary>
    [Serializable]
    public class EnemyVisualPattern
    {
        public string Small;
        public string Medium;
        public string Big;
        public string Boss;
    }
}
