/*
 * One entry of the wave strip. It shows a wave number, fades its texts and icons together, and
 * switches between boss and regular visuals.
 */
using System.Numerics;
using TMPro;
using UnityEngine;

namespace GalaxyMerge.View.UI
{
    public class ProgressWheelItem : MonoBehaviour
    {
        [SerializeField] private TextMeshPro _waveNumberText;
        [SerializeField] private TextMeshPro _bossText;
        [SerializeField] private SpriteRenderer[] _icons;
        [SerializeField] private GameObject _boss;
        [SerializeField] private GameObject _regular;
        public  float YPos { get; set; }

        /// <summary>
        /// Hides the inherited transform with a cached reference that stays null until Init runs,
        /// so Init must come before any use of it.
        /// </summary>
        public new Transform transform { get; private set; }
        public BigInteger Number { get; private set; }
        public TextMeshPro WaveNumberText => _waveNumberText;

        public void Init()
        {
            transform = base.transform;
        }

        public void SetAlpha(float alpha)
        {
            _waveNumberText.color = _waveNumberText.color.SetAlpha(alpha);
            _bossText.color = _bossText.color.SetAlpha(alpha);
            foreach (var icon in _icons)
            {
                icon.color = icon.color.SetAlpha(alpha);
            }
        }

        public void SetUp(BigInteger number)
        {
            Number = number;
            // Negative numbers are made invisible, and ProgressWheel skips them when fading, so
            // they stay hidden.
            if (number < 0)
            {
                SetAlpha(0);
            }

            // Shown one-based: number 0 displays as 1.
            _waveNumberText.text = (number + 1).ToPrettyString();
        }

        public void SetAsBoss(bool boss)
        {
            _boss.SetActive(boss);
            _regular.SetActive(!boss);
        }
    }
}
