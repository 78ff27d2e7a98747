using System;
using System.Globalization;
using GalaxyMerge.Managers;
using GalaxyMerge.Model;
using SwiftGoogleSheetParser;
using UnityEngine;

namespace GalaxyMerge.Utils
{
    /// <summary>
    /// Cell parsers for the game's own field types in the config sheets.
    /// </summary>
    public static class CustomParsers
    {
        // Asset loaders (Resources/AssetLoaders) that hold the sprites and prefabs named in cells.
        public const string SPRITES_LOADER = "Sprites";
        public const string PREFABS_LOADER = "Prefabs";

        public static ICustomStringParser[] Parsers { get; } =
        {
            new Parser<SerializedBigInteger>(value => new SerializedBigInteger(value.Trim())),
            new Parser<Sprite>(value => LoadAsset<Sprite>(SPRITES_LOADER, value)),
            new Parser<GameObject>(value => LoadAsset<GameObject>(PREFABS_LOADER, value)),
            new Parser<FloatRange>(value =>
            {
                var parts = value.Split('|');
                return new FloatRange { Min = ParseFloat(parts[0]), Max = ParseFloat(parts[1]) };
            }),
            new Parser<Vector2>(value =>
            {
                var parts = value.Split('|');
                return new Vector2(ParseFloat(parts[0]), ParseFloat(parts[1]));
            })
        };

        private static float ParseFloat(string value)
        {
            return float.Parse(value.Trim(), CultureInfo.InvariantCulture);
        }

        // Sheets may be parsed before loading registers the loaders (managers and windows read
        // configs at start) or before the loader's own turn: the loader asset (the one AssetManager
        // registers) is taken from Resources and a local loader is loaded here first.
        private static T LoadAsset<T>(string loaderName, string assetName) where T : UnityEngine.Object
        {
            if (string.IsNullOrWhiteSpace(assetName)) return null;
            var loader = Resources.Load<AssetBundleLoader>("AssetLoaders/" + loaderName);
            if (loader == null) return null;
            if (!loader.IsLoaded) loader.Load(() => { });
            return loader.IsLoaded ? loader.LoadAsset<T>(assetName.Trim()) : null;
        }

        private class Parser<T> : ICustomStringParser
        {
            private readonly Func<string, T> _parse;

            public Parser(Func<string, T> parse)
            {
                _parse = parse;
            }

            public Type Type => typeof(T);

            public object Parse(string value)
            {
                return _parse(value);
            }
        }
    }
}
