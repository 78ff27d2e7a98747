/*
 * Binds ManualFlightConfig to SheetSingleton, supplying the shared CustomParsers and a Resources
 * folder of Configs/ followed by the asset name.
 */
using GalaxyMerge.Configs;
using GalaxyMerge.Utils;
using SwiftGoogleSheetParser;
using UnityEngine;

namespace GalaxyMerge.Managers
{
    [CreateAssetMenu(menuName = "Configs/ManualFlightConfigManager", fileName = "ManualFlightConfigManager")]
    public class ManualFlightConfigManager : SheetSingleton<ManualFlightConfig, ManualFlightConfigManager>
    {
        protected override ICustomStringParser[] GetCustomParsers()
        {
            return CustomParsers.Parsers;
        }

        protected override string ResourcesFolder { get { return "Configs/" + name; } }
    }
}
