/*
 * Asset type, created from the Configs/WaveConfigManager menu entry, that binds WaveConfig rows to
 * SheetDictionarySingleton with the shared CustomParsers.
 */
using System.Collections.Generic;
using SwiftGoogleSheetParser;
using UnityEngine;
using GalaxyMerge.Utils;

namespace GalaxyMerge.Configs {
    [CreateAssetMenu(menuName = "Configs/WaveConfigManager", fileName = "WaveConfigManager")]
    public class WaveConfigManager : SheetDictionarySingleton<WaveConfig, WaveConfigManager> {
        /// <summary>
        /// Empty body: downloaded items get no further handling here.
        /// </summary>
        public override void OnItemsDownloaded(List<WaveConfig> items) { }

        protected override ICustomStringParser[] GetCustomParsers() => CustomParsers.Parsers;

        /// <summary>
        /// For the default asset name this resolves to Configs/WaveConfigManager.
        /// </summary>
        protected override string ResourcesFolder => $"Configs/{name}";
    }
}
