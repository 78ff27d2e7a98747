/*
 * Holds booster configs from a sheet and finds one by BoosterType, using the shared string parsers
 * and a Resources folder named after the asset.
 */
using System.Collections.Generic;
using GalaxyMerge.Configs;
using GalaxyMerge.Utils;
using SwiftGoogleSheetParser;
using UnityEngine;

namespace GalaxyMerge.Managers
{
    [CreateAssetMenu(menuName = "Configs/BoosterConfigManager", fileName = "BoosterConfigManager")]
    public class BoosterConfigManager : SheetDictionarySingleton<BoosterConfig, BoosterConfigManager>
    {
        protected override ICustomStringParser[] GetCustomParsers()
        {
            return CustomParsers.Parsers;
        }

        /// <summary>
        /// Downloaded rows are kept exactly as parsed.
        /// </summary>
        public override void OnItemsDownloaded(List<BoosterConfig> items)
        {
            
        }
        
        public BoosterConfig GetByType(BoosterType type)
        {
            // A linear scan returns the first item of the given type, or null when none matches.
            foreach (var item in Items)
            {
                if (item.Type == type) { return item;}
            }
            return null;
        }

        protected override string ResourcesFolder { get { return "Configs/" + name; } }
    }
}
