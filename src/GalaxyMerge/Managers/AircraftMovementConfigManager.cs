/*
 * Binds AircraftMovementConfig to SheetSingleton, supplying the shared CustomParsers and a
 * Resources folder of Configs/ followed by the asset name.
 */
using GalaxyMerge.Configs;
using GalaxyMerge.Utils;
using SwiftGoogleSheetParser;
using UnityEngine;

namespace GalaxyMerge.Managers
{
    [CreateAssetMenu(menuName = "Configs/AircraftMovementConfigManager", fileName = "AircraftMovementConfigManager")]
    public class AircraftMovementConfigManager : SheetSingleton<AircraftMovementConfig, AircraftMovementConfigManager>
    {
        protected override ICustomStringParser[] GetCustomParsers()
        {
            return CustomParsers.Parsers;
        }

        protected override string ResourcesFolder { get { return "Configs/" + name; } }
    }
}
