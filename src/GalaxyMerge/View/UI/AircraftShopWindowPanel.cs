using System.Collections.Generic;
using GalaxyMerge.Configs;
using GalaxyMerge.Managers;

namespace GalaxyMerge.View.UI
{
    // One card per aircraft level; the owning window's counters follow each rebuild.
    public class AircraftShopWindowPanel : ShopWindowPanel<AircraftConfig, AircraftShopItem>
    {
        protected override List<AircraftConfig> GetConfigs()
        {
            return AircraftConfigManager.Instance.Items;
        }

        protected override void OnSetUpDone()
        {
            base.OnSetUpDone();
            Window.Get<UpgradesWindow>().UpdateResourcesText();
        }
    }
}
