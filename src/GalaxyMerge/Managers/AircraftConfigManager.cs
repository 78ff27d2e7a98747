/*
 * Holds the aircraft configs loaded from a sheet, sorted by Level and capped at the global
 * MaxLevel, and looks them up by level.
 */
using System;
using System.Collections.Generic;
using GalaxyMerge.Configs;
using GalaxyMerge.Utils;
using SwiftGoogleSheetParser;
using UnityEngine;

namespace GalaxyMerge.Managers
{
    [CreateAssetMenu(menuName = "Configs/AircraftConfigManager", fileName = "AircraftConfigManager")]
    public class AircraftConfigManager : SheetDictionarySingleton<AircraftConfig, AircraftConfigManager>
    {
        public event Action OnConfigsUpdated;
        public override void OnItemsDownloaded(List<AircraftConfig> items)
        {
            // Rows are sorted ascending by Level, and rows above GlobalConfigManager.Main.MaxLevel
            // are dropped. Listeners hear of the update only in play mode.
            items.Sort((a1, a2) => a1.Level.CompareTo(a2.Level));
            items.RemoveAll(a => a.Level > GlobalConfigManager.Main.MaxLevel);
            if (Application.isPlaying)
            {
                OnConfigsUpdated?.Invoke();
            }
        }

        protected override ICustomStringParser[] GetCustomParsers()
        {
            return CustomParsers.Parsers;
        }

        public AircraftConfig GetByLevel(int level)
        {
            // A level at or past the item count is clamped to the count, so with 10 items a
            // request for 15 looks for level 10. No match returns null.
            if (level >= Items.Count)
            {
                level = Items.Count;
            }
            foreach (var item in Items)
            {
                if (item.Level == level) { return item;}
            }
            return null;
        }
        
        public AircraftConfig GetTopLevelAircraft()
        {
            // Sorts Items in place and returns the highest level, so at least one item is needed.
            Items.Sort((a1, a2) => a1.Level.CompareTo(a2.Level));
            return Items[Items.Count - 1];
        }

        protected override string ResourcesFolder { get { return "Configs/" + name; } }
    }
}
