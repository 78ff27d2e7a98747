/*
 * Shows the tutorial hand: a finger sprite that taps a target or slides from a start transform to
 * an end point, with a click particle burst, an optional arrow and quarter-second fades. Each
 * animation is a coroutine that waits until no key, mouse button or item drag is active, and
 * restarts itself when repeating. Showing any window stops all coroutines and fades the finger
 * out; hiding one resumes a pending click hint but drops a drag hint. Prepare either unlocks waves
 * for a finished tutorial or starts the first tutorial session, which DoUpdate ticks.
 */
using GalaxyMerge.Tutorial;
using GalaxyMerge.View.UI;
using SwiftMerger;
using UnityEngine;
using Window = GalaxyMerge.View.UI.Window;

namespace GalaxyMerge.Controllers
{
    public class TutorialController : SingletonController<TutorialController>, IGlobalControllerListener
    {
        [SerializeField] private AnimationCurve _fingerMoveCurve;
        [SerializeField] private float _fingerMoveTime = 1.0f;
        [SerializeField] private SpriteRenderer _fingerSprite;
        [SerializeField] private Transform _finger;
        [SerializeField] private ParticleSystem _clickEffect;

        [SerializeField] private Transform _arrow;

        private Transform _startPos;
        private Vector3 _endPos;


        private Coroutine _fingerShow;
        private Coroutine _fingerRoutine;

        /// <summary>
        /// The hint to replay after a window closes; null when none is pending.
        /// </summary>
        private FingerAction _currentFingerAction;
        private bool _resumeFingerAction;

        private TutorialSession tutorial;

        protected override void Awake()
        {
            base.Awake();
            _finger.gameObject.SetActive(false);
            Window.OnWindowShownGlobal += OnWindowShown;
            Window.OnWindowHiddenGlobal += OnWindowHidden;
        }

        private void OnWindowShown(Window window)
        {
            // _fingerRoutine keeps its last value, so this runs on every window shown once any
            // hint has been started.
            if (_fingerRoutine != null)
            {
                // Stopping everything first keeps the fade-out started next from being stopped as
                // well; it also halts any fade in progress.
                StopAllCoroutines();
                ShowFinger(false);

                _resumeFingerAction = true;
                StopCoroutine(_fingerRoutine);
            }
        }

        private void OnWindowHidden(Window window)
        {
            // Drag hints are discarded instead of resumed. An EndPos of zero marks a click hint,
            // so a drag ending exactly at the origin is resumed like a click.
            if (_currentFingerAction != null && _currentFingerAction.EndPos != Vector3.zero)
            {
                Debug.Log("Drag");
                _currentFingerAction = null;
                _resumeFingerAction = false;
            }



            if (_currentFingerAction != null && _resumeFingerAction)
            {
                _fingerRoutine = StartCoroutine(FingerClickAnim(_currentFingerAction.StartPos,
                    _currentFingerAction.Duration,
                    _currentFingerAction.Repeat));

                // A one-shot click is replayed once and then forgotten; a repeating one stays, so
                // later windows can pause and resume it again.
                if (!_currentFingerAction.Repeat) _currentFingerAction = null;

                _resumeFingerAction = false;
            }
        }
        
        public void ShowFingerDragAnim(Transform startPos, Vector3 endPos, float duration, bool repeat, bool showArrow =false)
        {
            // A drag hint requested while a window is open is ignored, not queued.
            if (WindowsManager.Instance.AnyWindowsActive())
            {
                return;
            }
            
            // Kept in fields because FingerDragAnim reads them every frame, including on its
            // repeat runs.
            _startPos = startPos;
            _endPos = endPos;

            _currentFingerAction = new FingerAction
            {
                StartPos = _startPos,
                Duration = duration,
                EndPos = endPos,
                Repeat = repeat
            };

            _fingerRoutine = StartCoroutine(FingerDragAnim(duration, repeat,showArrow));
        }



        public void ShowFingerClickAnim(Transform pos, float duration, bool repeat)
        {
            _currentFingerAction = new FingerAction
            {
                StartPos = pos,
                Duration = duration,
                Repeat = repeat
            };

            // Unlike the drag hint, this starts even with a window open; it then waits only for
            // input and dragging to stop.
            _fingerRoutine = StartCoroutine(FingerClickAnim(pos, duration, repeat));
        }

        public void StopFingerAnim()
        {
            _arrow.gameObject.SetActive(false);
            StopAllCoroutines();
            // The fade-out is started after StopAllCoroutines so it survives that call.
            ShowFinger(false);
            // Clearing the action and the resume flag keeps OnWindowHidden from restarting a hint
            // after it was stopped.
            _currentFingerAction = null;
            _resumeFingerAction = false;
        }

        private System.Collections.IEnumerator ShowFingerRoutine(bool show)
        {
            var t = 0.0f;
            var from = _fingerSprite.color.a;
            var to = show ? 1.0f : 0.0f;
            while (t < 1.0f)
            {
                _fingerSprite.color = _fingerSprite.color.SetAlpha(Mathf.Lerp(from, to, t));
                // Advances by elapsed time over 0.25, so a full fade takes about a quarter of a
                // second.
                t += Time.deltaTime / 0.25f;

                yield return null;
            }

            _fingerSprite.color = _fingerSprite.color.SetAlpha(to);
        }

        private System.Collections.IEnumerator FingerClickAnim(Transform pos, float duration, bool repeat)
        {
            _finger.gameObject.SetActive(false);
            // Waits while any key or mouse button is held or the aircraft merger reports a drag,
            // so the hint does not overlap the player's own input.
            while (Input.anyKey || AircraftController.Instance.Merger.IsDraggingItem())
            {
                yield return null;
            }

            _finger.transform.position = pos.position;

            _finger.gameObject.SetActive(true);

            ShowFinger(true);
            // Timing example for duration 2: the tap comes 0.5 s after the fade-in starts, the
            // fade-out 2 s later, and the next cycle 2 s after that.
            yield return new WaitForSeconds(duration / 4);
            DoFingerClick();

            yield return new WaitForSeconds(duration);

            ShowFinger(false);

            yield return new WaitForSeconds(duration);

            if (repeat)
            {
                _fingerRoutine = StartCoroutine(FingerClickAnim(pos, duration, repeat));
            }
        }

        private System.Collections.IEnumerator FingerDragAnim(float duration, bool repeat, bool showArrow = false)
        {
            _finger.transform.position = _startPos.position;
            
            if (showArrow)
            {
                _arrow.gameObject.SetActive(true);
                _arrow.position = _startPos.position;
            }
            else
            {
                _arrow.gameObject.SetActive(false);
            }

            yield return new WaitForSeconds(1);
            while (Input.anyKey || AircraftController.Instance.Merger.IsDraggingItem() || WindowsManager.Instance.AnyWindowsActive())
            {
                yield return null;
            }

            _finger.gameObject.SetActive(true);

            ShowFinger(true);
            var t = 0.0f;
            yield return new WaitForSeconds(0.25f);
            DoFingerClick();


            yield return new WaitForSeconds(0.5f);

            while (t < 1.0f)
            {
                // If the player starts a drag, the hint fades out and ends without repeating.
                if (MergeController.Instance.IsDraggingItem())
                {
                    ShowFinger(false);
                    yield break;
                }

                var time = _fingerMoveCurve.Evaluate(t);
                // The start is re-read every frame, so the path follows the start transform if it
                // moves.
                _finger.position = Vector3.Lerp(_startPos.position, _endPos, time);
                // Here duration acts as a speed: the slide takes 1 / duration seconds, e.g. 2
                // gives half a second.
                t += Time.deltaTime * duration;

                yield return null;
            }

            _finger.position = _endPos;
            ShowFinger(false);

            if (repeat)
            {
                while (WindowsManager.Instance.AnyWindowsActive())
                {
                    yield return null;
                }

                _fingerRoutine = StartCoroutine(FingerDragAnim(duration, repeat, showArrow));
            }
        }

        private void DoFingerClick()
        {
            _clickEffect.transform.position = _finger.position;
            _clickEffect.Play();
        }

        #region IGlobalControllerListener

        public void SaveProfile()
        {
        }


        private void ShowFinger(bool show)
        {
            if (_fingerShow != null)
                StopCoroutine(_fingerShow);
            // Any running fade is stopped first so two fades never fight over the sprite's alpha.
            _fingerShow = StartCoroutine(ShowFingerRoutine(show));
        }

        public void Init(GlobalController controller)
        {
        }

        public void Prepare()
        {
            // A finished tutorial unlocks wave spawning and the in-game assist logic, and no
            // session is started.
            if (Profile.ProfileNode<Profile.TutorialData.TutorialDataContainer, Profile.TutorialData>.Data.Completed)
            {
                WaveController.Instance.CanSpawnWave = true;
                Debug.Log("Tutorial is completed");
                IngameAssistLogic.Instance.ActivateAssistLogic(true);
                return;
            }
            
          
            // Otherwise the first session is created and started, and DoUpdate ticks it from then
            // on.
            tutorial = new TutorialSession0();
            tutorial.OnSessionStart();
            tutorial.Prepare();
        }

        public void DoUpdate()
        {
            if (tutorial != null) tutorial.Update();
        }

        #endregion

        private class FingerAction
        {
            public Vector3 EndPos = Vector3.zero;
            public float Duration;
            public bool Repeat;
            public Transform StartPos;
        }
    }
}
