/*
 * Timewarp shop window that lists the timewarp configs through ShopWindow's pooling and scrolls
 * the list back to the top each time it is shown.
 */
namespace GalaxyMerge.View.UI {
    using GalaxyMerge.Configs;
    using GalaxyMerge.Managers;
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    public class TimewarpShopWindowPanel : ShopWindow<TimewarpConfig, TimewarpShopItem> {
        protected override Type GetWindowType() {
            return typeof(TimewarpShopWindowPanel);
        }

        protected override List<TimewarpConfig> GetConfigs() {
            return TimewarpConfigManager.Instance.Items;
        }

        protected override void OnShow() {
            base.OnShow();
            // Runs after base.OnShow has rebuilt the list; 1 is the top of a vertical ScrollRect.
            GetComponentInChildren<ScrollRect>().verticalNormalizedPosition = 1;
        }
    }
}
