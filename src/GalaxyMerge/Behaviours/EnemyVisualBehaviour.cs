/*
 * Controls the sprite renderers of one enemy skin, which is pooled separately from the enemy
 * itself. Init records each renderer's original material and sorting order; SetOrder offsets those
 * orders, and the flash and Reset restore the materials. Init must therefore run before the other
 * methods. Reset puts the skin back under EnemyVisualController and deactivates it.
 */
using System.Collections;
using GalaxyMerge.Controllers;
using GalaxyMerge.Utils;
using UnityEngine;

namespace GalaxyMerge.Behaviours
{
    /// <summary>
    /// A pooled enemy skin; Reset gives it back to EnemyVisualController.
    /// </summary>
    public class EnemyVisualBehaviour : MonoBehaviour, IPoolable
    {
        private SpriteRenderer[] _renderers;
        private Material[] _materials;
        private int[] _orders;

        public void Init()
        {
            _renderers = GetComponentsInChildren<SpriteRenderer>(true);
            _materials = new Material[_renderers.Length];
            _orders = new int[_renderers.Length];
            for (var i = 0; i < _renderers.Length; i++)
            {
                _materials[i] = _renderers[i].sharedMaterial;
                _orders[i] = _renderers[i].sortingOrder;
            }
        }

        public bool IsBeingUsed()
        {
            return gameObject.activeSelf;
        }

        public void PickFromPool()
        {
            gameObject.SetActive(true);
        }

        // Later enemies draw above earlier ones; the skin's own renderer order is kept inside.
        public void SetOrder(int order)
        {
            for (var i = 0; i < _renderers.Length; i++)
            {
                // With 3 renderers at orders 0, 1, 2, order 4 gives 12, 13, 14 and order 5 gives
                // 15, 16, 17. Two skins never interleave while the base orders stay below the
                // renderer count.
                _renderers[i].sortingOrder = _orders[i] + order * _renderers.Length;
            }
        }

        public void Flash(Material material, float duration)
        {
            // Stops a running flash so its delayed restore cannot cut a new flash short; repeated
            // hits keep the flash on.
            StopAllCoroutines();
            StartCoroutine(FlashRoutine(material, duration));
        }

        private IEnumerator FlashRoutine(Material material, float duration)
        {
            foreach (var spriteRenderer in _renderers)
            {
                spriteRenderer.sharedMaterial = material;
            }

            yield return new WaitForSeconds(duration);
            RestoreMaterials();
        }

        private void RestoreMaterials()
        {
            for (var i = 0; i < _renderers.Length; i++)
            {
                _renderers[i].sharedMaterial = _materials[i];
            }
        }

        public void Reset()
        {
            // Materials are restored first because deactivating the object stops any pending flash
            // before it can restore them.
            RestoreMaterials();
            transform.SetParent(SingletonBehaviour<EnemyVisualController>.Instance.transform);
            gameObject.SetActive(false);
        }
    }
}
