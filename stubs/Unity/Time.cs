// Stand-in for the Unity engine (not available here): frame time, coroutine waits and async operations
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        private static float _time;
        private static float _deltaTime;
        private static float _fixedTime;
        private static bool _inFixedStep;

        public static float time => _inFixedStep ? _fixedTime : _time;
        public static float deltaTime => _inFixedStep ? fixedDeltaTime : _deltaTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void BeginFrame(float dt)
        {
            frameCount++;
            // No cap is applied here, unlike Unity, which limits a frame's delta to
            // Time.maximumDeltaTime.
            _deltaTime = dt * timeScale;
            _time += _deltaTime;
        }

        internal static bool BeginFixedStep()
        {
            if (fixedDeltaTime <= 0f || _fixedTime + fixedDeltaTime > _time)
            {
                return false;
            }

            _fixedTime += fixedDeltaTime;
            _inFixedStep = true;
            return true;
        }

        internal static void EndFixedStep() => _inFixedStep = false;
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour Owner;
        internal readonly IEnumerator Routine;
        internal readonly List<Coroutine> Waiters = new List<Coroutine>();
        internal bool Done;
        internal bool Stopped;
        private object _waitFor;
        private int _frame;
        private float _until;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Owner = owner;
            Routine = routine;
        }

        internal bool Finished => Done || Stopped || Owner._destroyed;

        internal void Wait(object instruction)
        {
            _waitFor = instruction;
            _frame = Time.frameCount;
            if (instruction is WaitForSeconds seconds)
            {
                _until = Time.time + seconds.Seconds;
            }
        }

        // Never in the frame it yielded; null and unknown instructions wait one frame.
        internal bool IsReady()
        {
            if (Time.frameCount <= _frame)
            {
                return false;
            }

            switch (_waitFor)
            {
                case WaitForSeconds _:
                    return Time.time >= _until;
                case AsyncOperation operation:
                    return operation.isDone;
                case Coroutine child:
                    return child.Done;
                default:
                    return true;
            }
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    /// <summary>
    /// Completes at the host's next frame; handlers added after completion are called at once, as in Unity.
    /// </summary>
    public class AsyncOperation
    {
        private Action<AsyncOperation> _completed;

        internal AsyncOperation()
        {
            EngineHost.AddOperation(this);
        }

        public bool isDone { get; private set; }

        public event Action<AsyncOperation> completed
        {
            add
            {
                if (isDone)
                {
                    value(this);
                }
                else
                {
                    _completed += value;
                }
            }
            remove => _completed -= value;
        }

        internal void Complete()
        {
            isDone = true;
            _completed?.Invoke(this);
        }
    }
}
