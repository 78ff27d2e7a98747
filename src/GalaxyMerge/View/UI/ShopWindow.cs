/*
 * Generic base for shop windows that list one pooled item view per config entry. Subclasses supply
 * the configs. On each show, SetItems hides every pooled view, then reuses or instantiates a view
 * for each config, resizes the container to fit and calls OnSetUpDone. Dragging on the merge board
 * is off while the window is shown and back on when it hides.
 */
namespace GalaxyMerge.View.UI {
    using GalaxyMerge.Controllers;
    using GalaxyMerge.Utils;
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    using AircraftShopProfile = GalaxyMerge.Profile.ProfileNode<GalaxyMerge.Profile.ShopData.ShopDataContainer, GalaxyMerge.Profile.ShopData>;

    public abstract class ShopWindow<T, TI> : Window, IGlobalControllerListener
        where TI : ShopItem<T> {

        [SerializeField]
        protected TI _itemPrefab;

        [SerializeField]
        protected RectTransform _container;

        [SerializeField]
        protected VerticalLayoutGroup _layoutGroup;

        /// <summary>
        /// Pool of item views that grows on demand and never shrinks; after SetItems only the first
        /// configs.Count entries are active.
        /// </summary>
        protected readonly List<TI> _items = new List<TI>(30);

        public List<TI> Items {
            get { return _items; }
        }

        protected override void Init() {
            base.Init();

            _itemPrefab.Init();
            // The prefab itself stays hidden, and clones copy its inactive state until SetItems
            // activates them.
            _itemPrefab.gameObject.SetActive(false);

            SingletonBehaviour<GlobalController>.Instance.AddListener(this);

            // Stamps the ad-watch time as a string from the local clock each time a shop window
            // initializes.
            AircraftShopProfile.Data.LastAircraftForAdWatchTime = DateTime.Now.ToString();
        }

        protected abstract List<T> GetConfigs();

        public void SetItems() {
            float itemHeight = _itemPrefab.Rect.rect.height;
            List<T> configs = GetConfigs();

            // Everything is hidden first, so views left over from a longer previous list stay
            // hidden.
            foreach (TI item in _items) {
                item.gameObject.SetActive(false);
            }

            for (int i = 0; i < configs.Count; i++) {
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

            float spacing = _layoutGroup ? _layoutGroup.spacing : 0;
            // Height is count × (item height + spacing): 5 items 100 tall with spacing 10 give
            // 550.
            _container.sizeDelta = new Vector2(_container.sizeDelta.x, configs.Count * itemHeight + spacing * configs.Count);

            OnSetUpDone();
        }

        protected virtual void OnSetUpDone() {
        }

        protected override void OnShow() {
            base.OnShow();

            SetItems();
            // Dragging stays off until OnHide turns it back on.
            SingletonBehaviour<AircraftController>.Instance.Merger.CanDrag = false;
        }

        protected override void OnHide() {
            base.OnHide();
            SingletonBehaviour<AircraftController>.Instance.Merger.CanDrag = true;
        }

        public void SaveProfile() {
        }

        public void Init(GlobalController controller) {}

        public void Prepare() {}

        public void DoUpdate() {}
    }
}
