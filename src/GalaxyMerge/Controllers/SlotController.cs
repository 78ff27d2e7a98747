using UnityEngine;

namespace GalaxyMerge.Controllers
{
    /// <summary>
    /// Parent of the hangar slots; it has no behaviour of its own.
    /// </summary>
    public class SlotController : GalaxyMerge.Utils.SingletonBehaviour<SlotController>
    {

    }
}
