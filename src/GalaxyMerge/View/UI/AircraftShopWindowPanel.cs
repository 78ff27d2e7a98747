using System.Collections.Generic;
using GalaxyMerge.Configs;
using GalaxyMerge.Managers;

namespace GalaxyMerge.View.UI
{
    /// <summary>
    /// One card per aircraft level; the owning window's counters follow each rebuild.
    /// </summary>
    public class AircraftShopWindowPanel : ShopWindowPanel<AircraftConfig, AircraftShopItem>
    {
        #region Protected
        protected override List<AircraftConfig> GetConfigs()
        {
            return AircraftConfigManager.Instance.Items;
        }

        protected override void OnSetUpDone()
        {
            base.OnSetUpDone();
            Window.Get<UpgradesWindow>().UpdateResourcesText();
        }
        #endregion
    }
}
