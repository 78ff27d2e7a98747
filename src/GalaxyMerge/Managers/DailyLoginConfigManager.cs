/*
 * Holds daily login reward configs from a sheet and finds the one for a given day, using the
 * shared string parsers and a Resources folder named after the asset.
 */
using System.Collections.Generic;
using GalaxyMerge.Configs;
using GalaxyMerge.Utils;
using SwiftGoogleSheetParser;
using UnityEngine;

namespace GalaxyMerge.Managers
{
    [CreateAssetMenu(menuName = "Configs/DailyLoginConfigManager", fileName = "DailyLoginConfigManager")]
    public class DailyLoginConfigManager : SheetDictionarySingleton<DailyLoginConfig, DailyLoginConfigManager>
    {
        public DailyLoginConfig GetByDay(int day)
        {
            // Returns the first item whose Day equals the argument, or null when no row has that
            // day.
            foreach (var item in Items)
            {
                if (item.Day == day) { return item;}
            }
            return null;
        }

        public override void OnItemsDownloaded(List<DailyLoginConfig> items)
        {
            
        }

        protected override ICustomStringParser[] GetCustomParsers()
        {
            return CustomParsers.Parsers;
        }

        protected override string ResourcesFolder { get { return "Configs/" + name; } }
    }
}
