/*
 * Asset type binding EnemyConfig rows to SheetDictionarySingleton with the shared CustomParsers.
 * Its menu entry reads Configs/EnemyConfigLoader while its default file name is
 * EnemyConfigManager.
 */
using GalaxyMerge.Model;
using System.Collections.Generic;
using SwiftGoogleSheetParser;
using UnityEngine;
using GalaxyMerge.Utils;

namespace GalaxyMerge.Configs {
    [CreateAssetMenu(menuName = "Configs/EnemyConfigLoader", fileName = "EnemyConfigManager")]
    public class EnemyConfigManager : SheetDictionarySingleton<EnemyConfig, EnemyConfigManager> {
        /// <summary>
        /// Empty body: downloaded items get no further handling here.
        /// </summary>
        public override void OnItemsDownloaded(List<EnemyConfig> items) { }

        protected override ICustomStringParser[] GetCustomParsers() => CustomParsers.Parsers;

        /// <summary>
        /// For the default asset name this is Configs/EnemyConfigManager.
        /// </summary>
        protected override string ResourcesFolder => $"Configs/{name}";
    }
}
