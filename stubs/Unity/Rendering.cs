// Stand-in for Unity's renderers, animator, audio and particles (not available here): state only, no drawing or sound
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public Material material { get; set; }
        public Material sharedMaterial { get => material; set => material = value; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();

        public float speed { get; set; } = 1f;

        // Not in Unity: what the host shows as the animator's state.
        public string LastState { get; private set; }

        public void Play(string stateName)
        {
            LastState = stateName;
        }

        public void SetBool(string name, bool value)
        {
            _bools[name] = value;
        }
    }

    public class AudioSource : Behaviour
    {
        private float _volume = 1f;
        private bool _playing;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get => _volume; set => _volume = Math.Clamp(value, 0f, 1f); }
        public bool isPlaying => _playing && enabled && gameObject.activeInHierarchy;

        public void Play()
        {
            if (!enabled || !gameObject.activeInHierarchy)
            {
                return;
            }
            _playing = true;
            Console.WriteLine($"[Audio] {gameObject.name} plays {(clip ? clip.name : "nothing")}{(loop ? " (loop)" : "")}");
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (enabled && gameObject.activeInHierarchy)
            {
                Console.WriteLine($"[Audio] {gameObject.name} plays once {(clip ? clip.name : "nothing")}");
            }
        }

        public void Stop()
        {
            _playing = false;
        }
    }

    public enum ParticleSystemScalingMode
    {
        Hierarchy,
        Local,
        Shape
    }

    public class ParticleSystem : Component
    {
        private ParticleSystemScalingMode _scalingMode = ParticleSystemScalingMode.Local;
        private float _duration = 5f;
        private bool _loop;
        private bool _playing;
        private float _startTime;

        public MainModule main => new MainModule(this);

        // A system that does not loop stops by itself after its duration.
        public bool isPlaying => _playing && (_loop || Time.time - _startTime < _duration);

        public void Play(bool withChildren = true)
        {
            foreach (var system in Systems(withChildren))
            {
                system._playing = true;
                system._startTime = Time.time;
            }
        }

        public void Stop(bool withChildren = true)
        {
            foreach (var system in Systems(withChildren))
            {
                system._playing = false;
            }
        }

        private ParticleSystem[] Systems(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };
        }

        public struct MainModule
        {
            private readonly ParticleSystem _system;

            internal MainModule(ParticleSystem system)
            {
                _system = system;
            }

            public ParticleSystemScalingMode scalingMode
            {
                get => _system._scalingMode;
                set => _system._scalingMode = value;
            }

            public float duration
            {
                get => _system._duration;
                set => _system._duration = value;
            }

            public bool loop
            {
                get => _system._loop;
                set => _system._loop = value;
            }
        }
    }

    public class CanvasGroup : Behaviour
    {
        private float _alpha = 1f;

        public float alpha { get => _alpha; set => _alpha = Math.Clamp(value, 0f, 1f); }
        public bool interactable { get; set; } = true;
    }
}
