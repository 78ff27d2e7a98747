using System.Collections.Generic;
using GalaxyMerge.Configs;
using GalaxyMerge.Utils;
using SwiftGoogleSheetParser;
using UnityEngine;

namespace GalaxyMerge.Managers
{
    [CreateAssetMenu(menuName = "Configs/InappConfigManager", fileName = "InappConfigManager")]
    public class InappConfigManager : SheetDictionarySingleton<InappConfig, InappConfigManager>
    {
        public override void OnItemsDownloaded(List<InappConfig> items)
        {
            
        }

        protected override ICustomStringParser[] GetCustomParsers()
        {
            return CustomParsers.Parsers;
        }

        protected override string ResourcesFolder { get { return "Configs/" + name; } }
    }
}
