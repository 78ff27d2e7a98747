/*
 * Upgrade tab of the shop panel, filled from the upgrade config list. After each rebuild it asks
 * the upgrades window to refresh its gold, gems and free-slot display.
 */
namespace GalaxyMerge.View.UI {
    using GalaxyMerge.Configs;
    using GalaxyMerge.Managers;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    public class UpgradeShopWindowPanel : ShopWindowPanel<UpgradeConfig, UpgradeShopItem> {
        private UpgradesWindow _upgradesWindow;

        public override void Init()
        {
            base.Init();
            _upgradesWindow = Window.Get<UpgradesWindow>();
        }

        protected override List<UpgradeConfig> GetConfigs() {
            return UpgradeConfigManager.Instance.Items;
        }

        protected override void OnSetUpDone() {
            base.OnSetUpDone();
            // Looks the window up again in case SetItems runs before Init has cached it.
            if (_upgradesWindow == null)
            {
                _upgradesWindow = Window.Get<UpgradesWindow>();
            }

            _upgradesWindow.UpdateResourcesText();
        }
    }
}
