/*
 * Abstract base for a component that fills itself from an untyped object through SetUp.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace GalaxyMerge.View.UI
{
    public abstract class ItemHolder : MonoBehaviour
    {
        public abstract void SetUp(System.Object item);
    }
}
