/*
 * Adds no members to SingletonBehaviour; TutorialController and WaveController derive from it.
 */
using GalaxyMerge.Utils;

namespace GalaxyMerge.Controllers
{
    public abstract class SingletonController<T> : SingletonBehaviour<T> where T : SingletonController<T>
    {
    }
}
