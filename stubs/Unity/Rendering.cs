// Stand-in for Unity's renderers, animator, audio and particles (not available here): state only, no drawing or sound
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public Material material { get; set; }
        /// <summary>
        /// Both names share one Material here; in Unity, reading material gives the renderer its
        /// own copy of the shared one.
        /// </summary>
        public Material sharedMaterial { get => material; set => material = value; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class Animator : Behaviour
    {
        /// <summary>
        /// Empty in this stub; Unity's Animator switches to the named state.
        /// </summary>
        public void Play(string stateName)
        {
        }

        public void SetBool(string name, bool value)
        {
        }
    }

    public class AudioSource : Behaviour
    {
        private float _volume = 1f;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get => _volume; set => _volume = Math.Clamp(value, 0f, 1f); }

        public void Play()
        {
            if (!enabled || !gameObject.activeInHierarchy)
            {
                return;
            }
            Console.WriteLine($"[Audio] {gameObject.name} plays {(clip ? clip.name : "nothing")}{(loop ? " (loop)" : "")}");
        }

        /// <summary>
        /// volumeScale is ignored here; Unity scales the clip's volume by it.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (enabled && gameObject.activeInHierarchy)
            {
                Console.WriteLine($"[Audio] {gameObject.name} plays once {(clip ? clip.name : "nothing")}");
            }
        }
    }

    public enum ParticleSystemScalingMode
    {
        Hierarchy,
        Local
    }

    public class ParticleSystem : Component
    {
        private const float DURATION = 5f;

        private ParticleSystemScalingMode _scalingMode = ParticleSystemScalingMode.Local;
        private bool _playing;
        private float _startTime;

        public MainModule main => new MainModule(this);

        // A system stops by itself after its duration (Unity's default of 5 s).
        public bool isPlaying => _playing && Time.time - _startTime < DURATION;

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
        }
    }

    public class CanvasGroup : Behaviour
    {
    }
}
