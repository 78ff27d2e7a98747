/*
 * Vertical strip of wave numbers that scrolls as a wave progresses. Init builds the items _gap
 * apart. Prepare subscribes to WaveController, and each wave start relabels the items around the
 * current wave and flags boss slots. After that, DoUpdate slides the items down by the wave
 * progress and fades them along a curve by height. A particle effect plays for 1.5 seconds at each
 * new wave.
 */
using System.Collections;
using System.Collections.Generic;
using BigInteger = System.Numerics.BigInteger;
using GalaxyMerge.Configs;
using GalaxyMerge.Controllers;
using GalaxyMerge.Profile;
using UnityEngine;

namespace GalaxyMerge.View.UI
{
    public class ProgressWheel : MonoBehaviour, IGlobalControllerListener
    {
        [SerializeField] private int _amount = 5;
        [SerializeField] private float _gap = 1f;
        [SerializeField] private AnimationCurve _alphaCurve;
        [SerializeField] private ProgressWheelItem _itemPrefab;
        [SerializeField] private ParticleSystem _newWaveEffect;

        private ProgressWheelItem[] _items;
        private bool _hasBeenSetUp;
        private float _waveProgress;

        public void SaveProfile()
        {
        }

        public void Init(GlobalController controller)
        {
            _items = new ProgressWheelItem[_amount];
            for (int i = 0; i < _amount; i++)
            {
                ProgressWheelItem item = Instantiate(_itemPrefab);
                item.Init();
                item.transform.SetParent(transform);
                item.SetAlpha(0);
                // Item i rests at height i * _gap; YPos keeps that rest height, which DoUpdate
                // offsets by the wave progress.
                item.transform.localPosition = new Vector3(0, i * _gap);
                item.YPos = item.transform.localPosition.y;
                _items[i] = item;
            }

            foreach (var item in _items)
            {
                item.Init();
            }
            _itemPrefab.gameObject.SetActive(false);
        }

        public void Prepare()
        {
            WaveController.Instance.OnWaveStarted += OnWaveStarted;
            WaveController.Instance.OnWaveProgressChanged += OnWaveProgressChanged;

            // Until the first OnWaveStarted, DoUpdate leaves the items untouched.
            _hasBeenSetUp = false;
        }

        void OnWaveProgressChanged(float progress)
        {
            _waveProgress = progress;
        }

        List<WaveConfig> GetWaves()
        {
            return SwiftGoogleSheetParser.SheetDictionarySingleton<WaveConfig, WaveConfigManager>.Instance.Items;
        }

        void OnWaveStarted(Wave wave)
        {
            List<WaveConfig> waves = GetWaves();
            int current = (int)ProfileNode<WaveData.WaveDataContainer, WaveData>.Data.CurrentWave.GetValue();
            var index = ProfileNode<WaveData.WaveDataContainer, WaveData>.Data.WaveIndex;

            var itemIndex = 0;
            // Labels run from three before to three after the current wave: current 10 gives
            // numbers 7 through 13, each snapped back to its rest height.
            for (int i = current - 3; i < current + 4; i++)
            {
                var item = _items[itemIndex];
                item.transform.localPosition = new Vector3(0, item.YPos);
                item.SetUp(i);
                itemIndex++;
            }

            itemIndex = 0;
            for (int i = index - 3; i < index + 4; i++)
            {
                // Boss slots use the wave index rather than the wave number: the last config
                // entry, or index -1, counts as a boss.
                _items[itemIndex++].SetAsBoss(i == waves.Count - 1 || i == -1);
            }

            _hasBeenSetUp = true;
            // Progress restarts at zero so the strip scrolls from the rest positions for the new
            // wave.
            _waveProgress = 0;

            _newWaveEffect.Play(true);
            StartCoroutine(StopWaveEffect());
        }

        IEnumerator StopWaveEffect()
        {
            var timer = 0f;
            while(timer < 1.5f)
            {
                timer += Time.deltaTime;
                yield return null;
            }
            _newWaveEffect.Stop(true);
        }

        public void DoUpdate()
        {
            Time.timeScale = Input.GetKey(KeyCode.Space) ? 5 : 1;
            if (!_hasBeenSetUp)
            {
                return;
            }

            foreach (var item in _items)
            {
                if (item.Number < 0)
                {
                    continue;
                }


                // Heights from 0 to the top rest position map to 0..1 for the alpha curve; with 5
                // items and gap 1, height 2 evaluates the curve at 0.5.
                item.SetAlpha(_alphaCurve.Evaluate(item.transform.localPosition.y.Remap(0, (_items.Length - 1) * _gap, 0, 1)));
                // Eases toward the rest height minus progress times gap at rate deltaTime * 5; at
                // progress 0.5, an item resting at 2 heads for 1.5.
                item.transform.localPosition = new Vector3(0, Mathf.Lerp(item.transform.localPosition.y, item.YPos - _waveProgress * _gap, Time.deltaTime * 5));
            }
        }
    }
}
