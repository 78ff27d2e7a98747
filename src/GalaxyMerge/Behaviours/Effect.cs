/*
 * Moves an effect to a point, activates it and plays every particle system beneath it, as for the
 * enemy gold burst.
 */
using UnityEngine;

namespace GalaxyMerge.Behaviours
{
    public class Effect : MonoBehaviour
    {
        public void Play(Vector3 position)
        {
            transform.position = position;
            gameObject.SetActive(true);
            foreach (var particles in GetComponentsInChildren<ParticleSystem>())
            {
                particles.Play();
            }
        }
    }
}
