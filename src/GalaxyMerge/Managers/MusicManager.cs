/*
 * Plays background music on two AudioSources and crossfades between battle and boss tracks.
 * _source1 carries the main track, and _source2 plays the transition clip during each switch.
 * OnBossBegin and OnBossEnd stop any running fade before starting a new one. CheckMusic applies
 * the music setting by enabling or disabling both sources.
 */
using System.Collections;
using GalaxyMerge.Profile;
using GalaxyMerge.Utils;
using UnityEngine;

namespace GalaxyMerge.Managers
{
    public class MusicManager : SingletonBehaviour<MusicManager>
    {
        [SerializeField] private float _maxVolume = 0.2f;
        
        [SerializeField] private AudioSource _source1;
        [SerializeField] private AudioSource _source2;

        [SerializeField] private AudioClip _battleMusic;
        [SerializeField] private AudioClip _transitionMusic;
        [SerializeField] private AudioClip _bossMusic;
        /// <summary>
        /// Battle music loops from the start, while the transition source plays once per switch.
        /// </summary>
        void Start()
        {
            PlayMusic(_battleMusic, _source1);
            _source1.loop = true;
            _source2.loop = false;

            _source1.volume = _maxVolume;
            _source2.volume = _maxVolume;

            CheckMusic();
        }

        public void OnBossBegin()
        {
            StopAllCoroutines();
            StartCoroutine(TransitToBoss());
        }
        
        public void OnBossEnd()
        {
            StopAllCoroutines();
            StartCoroutine(TransitFromBoss());
        }

        private void PlayMusic(AudioClip clip, AudioSource source)
        {
            source.clip = clip;
            source.Play();
        }

        public void CheckMusic()
        {
            // Start calls this once, and each later call re-reads the saved setting.
            _source1.enabled = SettingsData.Data.EnableMusic;
            _source2.enabled = SettingsData.Data.EnableMusic;
        }
        private IEnumerator TransitToBoss()
        {
            _source2.clip = _transitionMusic;
            _source2.Play();
            _source2.volume = 0f;
            // Forces a full volume start; a transition still running was stopped (two would
            // cancel each other's fades and never end).
            _source1.volume = _maxVolume;
            // Volumes move by _maxVolume per second, so each fade takes about one second. With
            // _maxVolume at 0.2 and a 0.02-second frame, each step is 0.004, about 50 frames.
            while (_source1.volume > 0)
            {
                _source1.volume -= Time.deltaTime * _maxVolume;
                _source2.volume += Time.deltaTime * _maxVolume;
                if (_source2.volume > _maxVolume)
                {
                    _source2.volume = _maxVolume;
                }
                yield return null;
            }
            
            // Boss music starts only once the main source is silent, then fades in while the
            // transition fades out.
            _source1.clip = _bossMusic;
            _source1.Play();
            
            while (_source1.volume < _maxVolume)
            {
                _source1.volume += Time.deltaTime * _maxVolume;
                _source2.volume -= Time.deltaTime * _maxVolume;
                yield return null;
                
            }

            // The boss track then plays once instead of looping.
            _source1.loop = false;
            yield return null;
        }

        private IEnumerator TransitFromBoss()
        {
            _source2.clip = _transitionMusic;
            _source2.Play();
            _source2.volume = 0f;
            // Same forced full-volume start as the boss transition, before fading out.
            _source1.volume = _maxVolume;
            while (_source1.volume > 0)
            {
                _source1.volume -= Time.deltaTime * _maxVolume;
                _source2.volume += Time.deltaTime * _maxVolume;
                if (_source2.volume > _maxVolume)
                {
                    _source2.volume = _maxVolume;
                }
                yield return null;
            }

            // Two seconds of scaled time let the transition clip play on its own, and a timeScale
            // of 0 holds this wait.
            float timer = 0f;
            while (timer < 2f)
            {
                timer += Time.deltaTime;
                yield return null;
            }
            
            _source1.clip = _battleMusic;
            // Looping is turned back on because the boss transition switched it off.
            _source1.loop = true;
            _source1.Play();
            
            while (_source1.volume < _maxVolume)
            {
                _source1.volume += Time.deltaTime * _maxVolume;
                _source2.volume -= Time.deltaTime * _maxVolume;
                yield return null;
                
            }
            yield return null;
        }
    }
}
