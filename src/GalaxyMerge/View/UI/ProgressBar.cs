/*
 * Fill bar that sets an Image's fill amount. When an effect is assigned, it also moves a particle
 * effect to the filled edge and plays it on notable changes.
 */
using GalaxyMerge.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace GalaxyMerge.View.UI
{
    public class ProgressBar : MonoBehaviour
    {
        [SerializeField] protected Image _bar;
        [SerializeField] private ParticleSystem _onBarChangeEffect;

        private float _target;
        private float _prev;

        public float Progress => _bar.fillAmount;

        public virtual void SetProgress(float progress)
        {
            _bar.fillAmount = progress;

            if (_onBarChangeEffect != null)
            {
                // Fill times screen width gives the edge's screen x, which is mapped to world
                // space and given the bar's own y and z.
                Vector3 barSizeX = new Vector3(Screen.width * _bar.fillAmount, 0, 0);
                barSizeX = Cam.Main.ScreenToWorldPoint(barSizeX);
                barSizeX.y = transform.position.y;
                barSizeX.z = transform.position.z;
                _onBarChangeEffect.transform.position = barSizeX;

                if (_onBarChangeEffect.isPlaying == false)
                {
                    // Plays only when the fill fell below the last played level or rose more than
                    // 0.1 above it: from _prev 0.3, a fill of 0.35 does nothing, while 0.45 plays
                    // and sets _prev to 0.45.
                    if (_prev > _bar.fillAmount || _prev + 0.1f < _bar.fillAmount)
                    {
                        _prev = _bar.fillAmount;
                        _onBarChangeEffect.Play();
                    }
                }
            }
        }
    }
}
