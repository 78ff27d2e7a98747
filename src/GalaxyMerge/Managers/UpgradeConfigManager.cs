/*
 * A sheet-backed list of UpgradeConfig rows, parsed with the shared CustomParsers, with a lookup
 * by upgrade type. Its resources folder is "Configs/" plus the asset's name.
 */
using System.Collections.Generic;
using GalaxyMerge.Configs;
using GalaxyMerge.Utils;
using SwiftGoogleSheetParser;
using UnityEngine;

namespace GalaxyMerge.Managers
{
    [CreateAssetMenu(menuName = "Configs/UpgradeConfigManager", fileName = "UpgradeConfigManager")]
    public class UpgradeConfigManager : SheetDictionarySingleton<UpgradeConfig, UpgradeConfigManager>
    {
        protected override ICustomStringParser[] GetCustomParsers()
        {
            return CustomParsers.Parsers;
        }

        public override void OnItemsDownloaded(List<UpgradeConfig> items)
        {
        }

        // The first row of that type wins; null when no row has it.
        public UpgradeConfig GetByType(UpgradeType type)
        {
            // A linear scan in sheet order, so its cost grows with the row count.
            foreach (var item in Items)
            {
                if (item.UpgradeType == type) { return item; }
            }
            return null;
        }

        /// <summary>
        /// The folder follows the asset name, so renaming the asset changes where its data is
        /// looked for.
        /// </summary>
        protected override string ResourcesFolder { get { return "Configs/" + name; } }
    }
}
