/*
 * Progress bar variant that sets the fill directly and moves its arrow to the bar's position,
 * without the base particle effect.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GalaxyMerge.View.UI
{
    public class ProgressBarOffline : ProgressBar
    {
        [SerializeField] private Image _arrow;

        public override void SetProgress(float progress)
        {
            _bar.fillAmount = progress;
            var arrowPos = new Vector3(_bar.rectTransform.position.x, _bar.transform.position.y, _bar.transform.position.z);
            _arrow.rectTransform.position = arrowPos;
        }
    }
}
