// Stand-in for the studio's merge-board library (not available here): pointer press, drag and drop over slots the game gives
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SwiftMerger
{
    [Serializable]
    public class SlotInfo
    {
        public int Index;
    }

    [Serializable]
    public class AircraftSlot
    {
        public Vector3 Point;
        public int Rank;
        public int EnemyIndex;
    }

    public interface IMergeItem
    {
        SlotInfo Slot { get; set; }
        Transform Transform { get; }
        int Level { get; }
        bool ReadyToBeMerged();
        void StartMergeAnimation();
        void FinishMergeAnimation();
        void OnStartDragging();
        void OnStopDragging();
        void ProcessDragging(Vector3 pos, Transform container);
    }

    /// <summary>
    /// Reads the pointer every frame: press on an item, drag it, release it, and reports what happened.
    /// </summary>
    public class MergeController : MonoBehaviour
    {
        private static MergeController _instance;

        [SerializeField] private float _pickRadius = 0.8f;
        [SerializeField] private float _dragThreshold = 0.2f;

        private readonly List<Transform> _slots = new List<Transform>();
        private readonly List<SlotInfo> _slotInfos = new List<SlotInfo>();
        private readonly List<IMergeItem> _items = new List<IMergeItem>();
        private Transform _dragContainer;
        private IMergeItem _pressed;
        private Vector3 _pressPoint;
        private bool _dragging;
        private Transform _dragParent;
        private bool _wasDown;

        public static MergeController Instance => _instance ? _instance : _instance = FindObjectOfType<MergeController>();

        public bool CanDrag { get; set; } = true;
        public bool CanBuySuggested { get; set; } = true;
        // Items of this level or above do not merge.
        public int MaxLevel { get; set; } = int.MaxValue;

        // (dragged, target): both leave the board; their merge animation finishes after the handlers ran.
        public event Action<IMergeItem, IMergeItem> OnItemsMerged;
        // (item, slot it left); a drag that ends back on its own slot reports that slot.
        public event Action<IMergeItem, SlotInfo> OnItemMoved;
        public event Action<IMergeItem> OnItemDroppedOutside;
        public event Action<IMergeItem> OnItemClicked;

        private void Awake()
        {
            _instance = this;
            _dragContainer = new GameObject("MergeDragContainer").transform;
        }

        public void SetSlots(IEnumerable<Transform> slots)
        {
            _slots.Clear();
            _slotInfos.Clear();
            foreach (Transform slot in slots)
            {
                _slotInfos.Add(new SlotInfo { Index = _slots.Count });
                _slots.Add(slot);
            }
        }

        public Transform GetSlotTransform(SlotInfo slot) => _slots[slot.Index];

        public IMergeItem GetItem(SlotInfo slot) => _items.Find(i => i.Slot != null && i.Slot.Index == slot.Index);

        public SlotInfo GetFreeSlot() => _slotInfos.Find(s => GetItem(s) == null);

        public int GetFreeSlotAmount() => _slotInfos.FindAll(s => GetItem(s) == null).Count;

        public bool IsDraggingItem() => _dragging;

        // Puts the item on the board at that slot, under the slot's transform.
        public void PlaceItem(IMergeItem item, SlotInfo slot)
        {
            item.Slot = _slotInfos[slot.Index];
            item.Transform.SetParent(_slots[slot.Index]);
            item.Transform.localPosition = Vector3.zero;
            if (!_items.Contains(item)) _items.Add(item);
        }

        public void RemoveItem(IMergeItem item) => _items.Remove(item);

        private void Update()
        {
            bool down = Input.GetMouseButton(0);
            Vector3 point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            point.z = 0f;

            if (down && !_wasDown && CanDrag) Press(point);
            else if (down && _pressed != null) Drag(point);
            else if (!down && _pressed != null) Release(point);

            _wasDown = down;
        }

        private void Press(Vector3 point)
        {
            float best = _pickRadius;
            foreach (IMergeItem item in _items)
            {
                if (!item.Transform.gameObject.activeInHierarchy) continue;

                float distance = Mathf.Min(Distance(point, item.Transform.position),
                    Distance(point, _slots[item.Slot.Index].position));
                if (distance <= best)
                {
                    best = distance;
                    _pressed = item;
                }
            }

            _pressPoint = point;
        }

        private void Drag(Vector3 point)
        {
            if (!_dragging)
            {
                if (Distance(point, _pressPoint) < _dragThreshold) return;

                _dragging = true;
                _dragParent = _pressed.Transform.parent;
                _dragContainer.position = _pressed.Transform.position;
                _pressed.Transform.SetParent(_dragContainer);
                _pressed.OnStartDragging();
            }

            _pressed.ProcessDragging(point, _dragContainer);
        }

        private void Release(Vector3 point)
        {
            IMergeItem item = _pressed;
            _pressed = null;
            if (!_dragging)
            {
                OnItemClicked?.Invoke(item);
                return;
            }

            _dragging = false;
            item.Transform.SetParent(_dragParent);
            item.OnStopDragging();
            // Still in play after the drag (steered rather than moved): the board is untouched.
            if (!item.ReadyToBeMerged()) return;

            SlotInfo from = item.Slot;
            SlotInfo slot = SlotAt(point);
            if (slot == null && !OnBoard(point))
            {
                OnItemDroppedOutside?.Invoke(item);
                return;
            }

            IMergeItem other = slot == null ? null : GetItem(slot);
            if (other != null && other != item && other.Level == item.Level && item.Level < MaxLevel &&
                other.ReadyToBeMerged())
            {
                item.StartMergeAnimation();
                other.StartMergeAnimation();
                _items.Remove(item);
                _items.Remove(other);
                OnItemsMerged?.Invoke(item, other);
                item.FinishMergeAnimation();
                other.FinishMergeAnimation();
                return;
            }

            PlaceItem(item, slot != null && other == null ? slot : from);
            OnItemMoved?.Invoke(item, from);
        }

        private SlotInfo SlotAt(Vector3 point)
        {
            SlotInfo result = null;
            float best = _pickRadius;
            for (int i = 0; i < _slots.Count; i++)
            {
                float distance = Distance(point, _slots[i].position);
                if (_slots[i].gameObject.activeInHierarchy && distance <= best)
                {
                    best = distance;
                    result = _slotInfos[i];
                }
            }

            return result;
        }

        // Inside the rectangle around the active slots, widened by the pick radius.
        private bool OnBoard(Vector3 point)
        {
            bool any = false;
            float minX = 0f, maxX = 0f, minY = 0f, maxY = 0f;
            foreach (Transform slot in _slots)
            {
                if (!slot.gameObject.activeInHierarchy) continue;

                Vector3 p = slot.position;
                minX = any ? Mathf.Min(minX, p.x) : p.x;
                maxX = any ? Mathf.Max(maxX, p.x) : p.x;
                minY = any ? Mathf.Min(minY, p.y) : p.y;
                maxY = any ? Mathf.Max(maxY, p.y) : p.y;
                any = true;
            }

            return any && point.x >= minX - _pickRadius && point.x <= maxX + _pickRadius &&
                   point.y >= minY - _pickRadius && point.y <= maxY + _pickRadius;
        }

        private static float Distance(Vector3 a, Vector3 b) => Vector2.Distance(a, b);
    }
}
