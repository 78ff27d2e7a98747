/*
 * In-app purchase shop built on ShopWindow. GetConfigs supplies every InappConfig except
 * SpecialOffer0. OnShow resizes the item container around the special-offer banner, hides the
 * no-ads item once ads are disabled, blocks merger dragging and scrolls to the top.
 */
using SwiftGoogleSheetParser;
using System;
using System.Collections.Generic;
using UnityEngine;
using GalaxyMerge.Configs;
using GalaxyMerge.Managers;
using SwiftMerger;
using GalaxyMerge.Profile;
using UnityEngine.UI;

namespace GalaxyMerge.View.UI
{
    public class InappShopWindowPanel : ShopWindow<InappConfig, InappShopItem>
	{
        #region SerializeFields
        [SerializeField]
        private RectTransform _supportContainer = default;
        [SerializeField]
        private RectTransform _commonContainer = default;
        [SerializeField]
        private GameObject _specialOffer = default;
        #endregion

        [SerializeField]
        private float _containerSizeWithoutOffer = 1370f;
        [SerializeField]
        private float _containerSizeWithOffer = default;

        /// <summary>
        /// Reused list that GetConfigs clears and refills on each call, so earlier results change
        /// with it.
        /// </summary>
        private List<InappConfig> _configs = new List<InappConfig>();

        protected override Type GetWindowType()
        {
            return typeof(InappShopWindowPanel);
        }

        protected override List<InappConfig> GetConfigs()
        {
            _configs.Clear();
            _configs.AddRange(SheetDictionarySingleton<InappConfig, InappConfigManager>.Instance.Items.FindAll(c => c.InappType != InappType.SpecialOffer0));
            return _configs;
        }

        public void OnSpecialOfferClick()
        {
            Hide();
            Show<SpecialOfferWindow>();
        }
        protected override void OnShow()
        {
            base.OnShow();
            _specialOffer.SetActive(!GlobalData.IsAnyOfferPurchased());
            // With no offer purchased, the banner shows and the container takes
            // _containerSizeWithOffer. Otherwise it takes _containerSizeWithoutOffer, which is
            // 1370 by default.
            var size = GlobalData.IsAnyOfferPurchased() ? _containerSizeWithoutOffer : _containerSizeWithOffer;
            _commonContainer.sizeDelta = new Vector2(_commonContainer.sizeDelta.x, size);


            MergeController.Instance.CanDrag = false;

            if (ProfileNode<AdsData.AdsDataContainer, AdsData>.Data.adsDisabled)
            {
                Items.Find((i) => { return i.Item.InappType == InappType.NoAds; }).gameObject.SetActive(false);
                // Once ads are disabled, the height is set to the without-offer size whether or
                // not the banner is shown.
                _commonContainer.sizeDelta = new Vector2(_commonContainer.sizeDelta.x, _containerSizeWithoutOffer);
            }

            // A value of 1 is the top of a vertical ScrollRect.
            GetComponentInChildren<ScrollRect>().verticalNormalizedPosition = 1;
        }
    }
}
