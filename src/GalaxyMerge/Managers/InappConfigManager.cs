/*
 * Holds in-app purchase configs from a sheet and, once rows arrive, attaches to each one the
 * product object that matches its InappType.
 */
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
        // Builds each row's store product; special offers supply their own product.
        public override void OnItemsDownloaded(List<InappConfig> items)
        {
            foreach (var item in items)
            {
                // Consumable rows pass Id, Price and Value to InappGems, and NoAds rows pass Id
                // and Price to InappNoAds. Any other type keeps whatever Product it already has.
                switch (item.InappType)
                {
                    case InappType.Consumable:
                        item.Product = new InappGems(item.Id, item.Price, item.Value);
                        break;
                    case InappType.NoAds:
                        item.Product = new InappNoAds(item.Id, item.Price);
                        break;
                }
            }
        }

        protected override ICustomStringParser[] GetCustomParsers()
        {
            return CustomParsers.Parsers;
        }

        protected override string ResourcesFolder { get { return "Configs/" + name; } }
    }
}
