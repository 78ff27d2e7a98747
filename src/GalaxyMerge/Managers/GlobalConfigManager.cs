/*
 * Binds GlobalConfig to SheetSingleton, which the rest of the code reads as
 * GlobalConfigManager.Main, using the shared parsers and a Resources folder of Configs/ plus the
 * asset name.
 */
using GalaxyMerge.Configs;
using GalaxyMerge.Utils;
using SwiftGoogleSheetParser;
using UnityEngine;

namespace GalaxyMerge.Managers
{
    [CreateAssetMenu(menuName = "Configs/GlobalConfigManager", fileName = "GlobalConfigManager")]
    public class GlobalConfigManager : SheetSingleton<GlobalConfig, GlobalConfigManager>
    {
        protected override ICustomStringParser[] GetCustomParsers()
        {
            return CustomParsers.Parsers;
        }

        protected override string ResourcesFolder { get { return "Configs/" + name; } }
    }
}
