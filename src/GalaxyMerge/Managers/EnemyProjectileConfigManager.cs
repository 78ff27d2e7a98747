/*
 * Holds enemy projectile configs from a sheet as a SheetDictionarySingleton. It parses with the
 * shared CustomParsers, reads local data from Resources under Configs/ plus the asset name, and
 * gives downloaded rows no extra processing.
 */
using System.Collections.Generic;
using GalaxyMerge.Configs;
using GalaxyMerge.Utils;
using SwiftGoogleSheetParser;
using UnityEngine;

namespace GalaxyMerge.Managers
{
    [CreateAssetMenu(menuName = "Configs/EnemyProjectileConfigManager", fileName = "EnemyProjectileConfigManager")]
    public class EnemyProjectileConfigManager : SheetDictionarySingleton<EnemyProjectileConfig, EnemyProjectileConfigManager>
    {
        public override void OnItemsDownloaded(List<EnemyProjectileConfig> items)
        {
            
        }
        
        protected override ICustomStringParser[] GetCustomParsers()
        {
            return CustomParsers.Parsers;
        }

        protected override string ResourcesFolder { get { return "Configs/" + name; } }
    }
}
