/*
 * Serializable in-app purchase row keyed by the inherited Id. It holds a display name, a price
 * kept as a string, value and profit, a Popular integer, an icon, an InappType and an IProduct
 * reference.
 */
using GalaxyMerge.Model;
using System;
using Swift.Purchaser;
using Newtonsoft.Json;
using UnityEngine;
using GalaxyMerge.Utils;

namespace GalaxyMerge.Configs {
    [Serializable]
    public class InappConfig : Config {
        public string Name;
        public string Price;
        public float Value;
        public float Profit;
        public int Popular;
        public Sprite Icon;
        public InappType InappType;

        public IProduct Product;
    }
}
