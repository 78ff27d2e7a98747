using UnityEngine;

namespace GalaxyMerge.Controllers
{
    /// <summary>
    /// Singleton with no behaviour of its own in the code shown.
    /// </summary>
    public class SlotController : GalaxyMerge.Utils.SingletonBehaviour<SlotController>
    {

    }
}
