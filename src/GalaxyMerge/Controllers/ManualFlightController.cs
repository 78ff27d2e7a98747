/*
 * Slides the merge area between its starting position and that position plus _hiddenOffset, easing
 * toward the target every frame. SetMergeAreaVisible flips the visibility flag that other code
 * reads, and shows the merger button group only while the area is hidden.
 */
using GalaxyMerge.Utils;
using GalaxyMerge.View.UI;
using UnityEngine;

namespace GalaxyMerge.Controllers
{
    public class ManualFlightController : SingletonBehaviour<ManualFlightController>
    {
        [SerializeField] private Transform _mergeArea;
        [SerializeField] private Vector3 _hiddenOffset = new Vector3(0f, -10f, 0f);
        [SerializeField] private float _slideSpeed = 8f;

        private Vector3 _shownPosition;

        public bool IsMergeAreaVisible { get; private set; } = true;

        protected override void Awake()
        {
            base.Awake();
            // The shown position is taken from the scene placement at Awake, so the area must
            // start in its shown spot.
            _shownPosition = _mergeArea.position;
        }

        // While the hangar is hidden, dragging a fighter steers it (AircraftBehaviour.OnStartDragging).
        public void SetMergeAreaVisible(bool visible)
        {
            IsMergeAreaVisible = visible;
            Window.Get<GamePlayWindow>().ShowMergerButtonGroup.gameObject.SetActive(!visible);
            Debug.Log(visible ? "Hangar shown" : "Hangar hidden");
        }

        private void Update()
        {
            Vector3 target = IsMergeAreaVisible ? _shownPosition : _shownPosition + _hiddenOffset;
            // Each frame moves a fraction deltaTime × speed of the remaining distance, about 13%
            // at 60 fps with speed 8, so the area eases in and only approaches the target.
            _mergeArea.position = Vector3.Lerp(_mergeArea.position, target, Time.deltaTime * _slideSpeed);
        }
    }
}
