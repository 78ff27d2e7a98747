/*
 * A MonoBehaviour version of the shop list that shows and hides by activating its own GameObject
 * instead of acting as a window. SetItems fills the pool the same way, but it hides only the
 * surplus views, marks the list as built and then checks for free items again. As a
 * GlobalController listener, Prepare and DoUpdate keep an optional shop icon animator's "free"
 * flag in step with whether any item can be bought for free. Once the list has been built,
 * DoUpdate rebuilds it at most every three seconds. Init must run before SetItems, since it
 * prepares the prefab the clones copy.
 */
namespace GalaxyMerge.View.UI {
    using GalaxyMerge.Controllers;
    using GalaxyMerge.Utils;
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    using AircraftShopProfile = GalaxyMerge.Profile.ProfileNode<GalaxyMerge.Profile.ShopData.ShopDataContainer, GalaxyMerge.Profile.ShopData>;

    public abstract class ShopWindowPanel<T, TI> : MonoBehaviour, IGlobalControllerListener where TI : ShopItem<T>
    {
        [SerializeField] protected TI _itemPrefab;
        [SerializeField] protected RectTransform _container;
        [SerializeField] protected VerticalLayoutGroup _layoutGroup;
        [SerializeField] private Animator _shopIconAnim;
        /// <summary>
        /// Result of the last free-item check; the animator flag is changed only when this state
        /// flips.
        /// </summary>
        private bool _hasFreeItem;
        /// <summary>
        /// Set by the first SetItems; until then DoUpdate only checks for free items and does not
        /// build the list.
        /// </summary>
        private bool _itemsWereSet;
        /// <summary>
        /// Starts at 0, so the first periodic pass happens once Time.time exceeds three seconds.
        /// </summary>
        private float _lastFreeItemCheckTime;

        protected readonly List<TI> _items = new List<TI>(30);

        public List<TI> Items
        {
            get { return _items; }
        }

        public virtual void Init()
        {
            _itemPrefab.Init();
            _itemPrefab.gameObject.SetActive(false);

            SingletonBehaviour<GlobalController>.Instance.AddListener(this);

            AircraftShopProfile.Data.LastAircraftForAdWatchTime = DateTime.Now.ToString();
        }

        protected abstract List<T> GetConfigs();

        public void SetItems()
        {
            float itemHeight = _itemPrefab.Rect.rect.height;
            List<T> configs = GetConfigs();
        
            for (int i = 0; i < configs.Count; i++)
            {
                T config = configs[i];
                TI item;

                if (i < _items.Count) {
                    item = _items[i];
                } else {
                    item = Instantiate(_itemPrefab);

                    item.Init();
                    item.Rect.SetParent(_container);
                    item.Rect.localScale = Vector3.one;
                    item.Rect.localPosition = Vector3.zero;

                    _items.Add(item);
                }

                item.gameObject.SetActive(true);
                item.SetUp(config);
            }

            // Pooled views beyond the config count are hidden.
            for (int i = configs.Count; i < _items.Count; i++)
            {
                _items[i].gameObject.SetActive(false);
            }

            float spacing = _layoutGroup ? _layoutGroup.spacing : 0;
            _container.sizeDelta = new Vector2(_container.sizeDelta.x, configs.Count * itemHeight + spacing * configs.Count);

            _itemsWereSet = true;

            OnSetUpDone();
            CheckAvailableFreeItems();
        }

        protected virtual void OnSetUpDone()
        {
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
        
        /// <summary>
        /// Rebuilds the list and turns off board dragging; Show does neither and only activates the
        /// object and checks for free items.
        /// </summary>
        protected void OnShow()
        {
            SetItems();
            SingletonBehaviour<AircraftController>.Instance.Merger.CanDrag = false;
        }

        public void Show()
        {
            gameObject.SetActive(true);
            CheckAvailableFreeItems();
        }

        public void SaveProfile()
        {
        }

        public void Init(GlobalController controller)
        {
        }

        public void Prepare()
        {
            CheckAvailableFreeItems();
        }

        private void CheckAvailableFreeItems () {
            // With no animator there is nothing to signal, so the check is skipped and
            // _hasFreeItem keeps its old value.
            if (_shopIconAnim == null) return;

            bool hadFreeItem = _hasFreeItem;
            _hasFreeItem = false;
            foreach (TI item in Items) {
                if (item.CanBuyForFree()) {
                    _hasFreeItem = true;
                    // The flag is set to true only when the state changes from no free item to a
                    // free item; if one was already free, the animator is left alone.
                    if (hadFreeItem) break;

                    _shopIconAnim.SetBool("free", true);
                    break;
                }
            }
            // Clears the flag only when the last free item has gone: previously true and none
            // found now sets it to false, while previously false and none found makes no call.
            if (!_hasFreeItem & hadFreeItem) _shopIconAnim.SetBool("free", false);
        }

        public void DoUpdate()
        {
            // Limits the work to one pass per three seconds of game time, however often DoUpdate
            // is called.
            if (Time.time - _lastFreeItemCheckTime > 3f)
            {
                _lastFreeItemCheckTime = Time.time;
                // SetItems also checks free items at its end, so this pass checks twice after a
                // rebuild.
                if (_itemsWereSet)
                    SetItems();

                CheckAvailableFreeItems();
            }
        }
    }
}
