/*
 * Asset type, created from the Configs/BoxConfigManager menu entry, that binds BoxConfig rows to
 * SheetDictionarySingleton and supplies the shared CustomParsers set.
 */
using GalaxyMerge.Model;
using System.Collections.Generic;
using SwiftGoogleSheetParser;
using UnityEngine;
using GalaxyMerge.Utils;

namespace GalaxyMerge.Configs {
    [CreateAssetMenu(menuName = "Configs/BoxConfigManager", fileName = "BoxConfigManager")]
    public class BoxConfigManager : SheetDictionarySingleton<BoxConfig, BoxConfigManager> {
        /// <summary>
        /// Empty body: downloaded items get no further handling here.
        /// </summary>
        public override void OnItemsDownloaded(List<BoxConfig> items) { }

        protected override ICustomStringParser[] GetCustomParsers() => CustomParsers.Parsers;

        /// <summary>
        /// Built from the asset name, so the default file name gives Configs/BoxConfigManager.
        /// </summary>
        protected override string ResourcesFolder => $"Configs/{name}";
    }
}
