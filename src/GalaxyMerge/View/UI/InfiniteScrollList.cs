/*
 * Holds an ItemHolder prefab reference; its Update and CheckScroll have empty bodies and do
 * nothing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GalaxyMerge.View.UI
{
    public class InfiniteScrollList : MonoBehaviour
    {
        [SerializeField] private ItemHolder _itemHolderPrefab;
        
        void Update()
        {
        }

        void CheckScroll()
        {
            
        }
    }
}
