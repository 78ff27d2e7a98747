/*
 * Plays named clips as one-shots through a single AudioSource while sound is enabled in settings.
 * CheckSound matches the source's enabled state to the setting and must run again whenever the
 * setting changes.
 */
using System;
using GalaxyMerge.Profile;
using GalaxyMerge.Utils;
using UnityEngine;

namespace GalaxyMerge.Managers
{
    public class SoundManager : SingletonBehaviour<SoundManager>
    {
        [SerializeField] private AudioSource _source;
        [SerializeField] private AudioClip[] _sounds = new AudioClip[0];

        private void Start()
        {
            CheckSound();
        }

        public void PlaySound(string soundName)
        {
            if (!SettingsData.Data.EnableSound) return;

            // A linear search by clip name; an unknown name plays nothing.
            AudioClip clip = Array.Find(_sounds, sound => sound.name == soundName);
            if (clip != null)
            {
                _source.PlayOneShot(clip);
            }
        }

        public void CheckSound()
        {
            _source.enabled = SettingsData.Data.EnableSound;
        }
    }
}
