/*
 * Serializable box row that implements IUniqueItem directly instead of deriving from Config.
 */
using System;
using UnityEngine;
using SwiftGoogleSheetParser;
using Newtonsoft.Json;
using GalaxyMerge.Model;

namespace GalaxyMerge.Configs {
    [Serializable]
    public class BoxConfig : IUniqueItem {
        public string Id;
        public int AddedLvl;
        public float BonusChance;
        public int BonusRange;
        public Sprite BoxSprite;
        /// <summary>
        /// UniqueId returns Id, the same keying Config gives its subclasses.
        /// </summary>
        public string UniqueId => Id;
    }
}
