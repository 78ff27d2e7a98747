/*
 * Serializable wave row that implements IUniqueItem directly, exposing Id as UniqueId. It lists
 * enemy strings, enemy count, HP and an on-screen enemy limit.
 */
using System;
using Newtonsoft.Json;
using GalaxyMerge.Model;
using SwiftGoogleSheetParser;

namespace GalaxyMerge.Configs {
    [Serializable]
    public class WaveConfig : IUniqueItem {
        public string Id;
        public string[] Enemies;
        public int EnemiesAmount;
        public SerializedBigInteger Hp;
        public string UniqueId => Id;

        public int MaxEnemiesOnScreen;
    }
}
