/*
 * Asset type binding EnemyVisualConfig rows to SheetDictionarySingleton with the shared
 * CustomParsers. Its menu entry is Configs/EnemyVisualConfigLoader and its default file name is
 * EnemyVisualConfigManager.
 */
using GalaxyMerge.Model;
using System.Collections.Generic;
using SwiftGoogleSheetParser;
using UnityEngine;
using GalaxyMerge.Utils;

namespace GalaxyMerge.Configs {
    [CreateAssetMenu(menuName = "Configs/EnemyVisualConfigLoader", fileName = "EnemyVisualConfigManager")]
    public class EnemyVisualConfigManager : SheetDictionarySingleton<EnemyVisualConfig, EnemyVisualConfigManager> {
        /// <summary>
        /// Empty body: downloaded items get no further handling here.
        /// </summary>
        public override void OnItemsDownloaded(List<EnemyVisualConfig> items) { }

        protected override ICustomStringParser[] GetCustomParsers() => CustomParsers.Parsers;

        /// <summary>
        /// For the default asset name this is Configs/EnemyVisualConfigManager.
        /// </summary>
        protected override string ResourcesFolder => $"Configs/{name}";
    }
}
