/*
 * A sheet-backed list of TimewarpConfig rows, parsed with the shared CustomParsers, whose
 * resources folder is "Configs/" plus the asset's name. Nothing extra happens when items are
 * downloaded.
 */
using System.Collections.Generic;
using GalaxyMerge.Configs;
using GalaxyMerge.Utils;
using SwiftGoogleSheetParser;
using UnityEngine;

namespace GalaxyMerge.Managers
{
    [CreateAssetMenu(menuName = "Configs/TimewarpConfigManager", fileName = "TimewarpConfigManager")]
    public class TimewarpConfigManager : SheetDictionarySingleton<TimewarpConfig, TimewarpConfigManager>
    {
        protected override ICustomStringParser[] GetCustomParsers()
        {
            return CustomParsers.Parsers;
        }

        public override void OnItemsDownloaded(List<TimewarpConfig> items)
        {
        }

        protected override string ResourcesFolder { get { return "Configs/" + name; } }
    }
}
