/*
 * Holds projectile configs from a sheet as a SheetDictionarySingleton. It parses with the shared
 * CustomParsers, reads local data from Resources under Configs/ plus the asset name, and leaves
 * downloaded rows unchanged.
 */
using System.Collections.Generic;
using GalaxyMerge.Configs;
using GalaxyMerge.Utils;
using SwiftGoogleSheetParser;
using UnityEngine;

namespace GalaxyMerge.Managers
{
    [CreateAssetMenu(menuName = "Configs/ProjectileConfigManager", fileName = "ProjectileConfigManager")]
    public class ProjectileConfigManager : SheetDictionarySingleton<ProjectileConfig, ProjectileConfigManager>
    {
        public override void OnItemsDownloaded(List<ProjectileConfig> items)
        {
            
        }
        
        protected override ICustomStringParser[] GetCustomParsers()
        {
            return CustomParsers.Parsers;
        }

        protected override string ResourcesFolder { get { return "Configs/" + name; } }
    }
}
