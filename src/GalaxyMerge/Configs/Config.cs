/*
 * Abstract base for config rows whose public Id is also their IUniqueItem key.
 */
using GalaxyMerge.Model;
using Swift.Purchaser;
using Newtonsoft.Json;
using GalaxyMerge.Utils;
using UnityEngine;
using SwiftGoogleSheetParser;

namespace GalaxyMerge.Configs {
    public abstract class Config : IUniqueItem {
        public string Id;
        public string UniqueId => Id;
    }
}
