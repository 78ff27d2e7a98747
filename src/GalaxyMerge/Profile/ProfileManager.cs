/*
 * Persists the whole profile as one JSON string in PlayerPrefs. ProfileData maps each node's
 * container type name to that node's own JSON, and ProfileNode gives each node class a lazily
 * loaded, cached container. Reading goes from ProfileNode.Data through GetNode to the stored JSON
 * or to the node's defaults. SaveNode only updates ProfileData in memory, so ProfileManager.Save
 * must run afterwards for anything to reach PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using GalaxyMerge.Configs;
using GalaxyMerge.Managers;
using Newtonsoft.Json;
using UnityEngine;
using Newtonsoft.Json.Linq;

namespace GalaxyMerge.Profile
{
    public static class ProfileManager
    {
        /// <summary>
        /// Cache of deserialized containers by type name; GetNode and SaveNode keep the very object
        /// handed out or passed in.
        /// </summary>
        private static Dictionary<string, object> NodeDict = new();
        private static ProfileData _data;

        public static ProfileData Data
        {
            get
            {
                if (_data == null) _data = Load();
                return _data;
            }
        }

        public static string GetJson()
        {
            return JsonConvert.SerializeObject(Data);
        }

        /// <summary>
        /// Resets ten nodes, while tutorial, settings, global and ads data keep their values. Each
        /// Reset replaces its node's in-memory container even when its Save is skipped.
        /// </summary>
        public static void DeleteAll()
        {
            ShopData.Reset();
            AircraftData.Reset();
            DailyLoginData.Reset();
            WaveData.Reset();
            BoosterData.Reset();
            UpgradeData.Reset();
            TotalGoldData.Reset();
            NotificationData.Reset();
            ManualFlightData.Reset();
            DamageBoosterData.Reset();
            // Reset and ShopData.Save write nothing while TutorialData.Step is 7 or lower.
            ShopData.Data.Gold = GlobalConfigManager.Main.StartGold;
            ShopData.Save();
            // Only this final call writes to PlayerPrefs.
            Save();
        }

        public static void Save()
        {
            var json = GetJson();
            PlayerPrefs.SetString(PREFS_SAVE_KEY, json);
            PlayerPrefs.Save();
        }
        
        public static T GetNode<T>() where T : class, new()
        {
            // Keys use the container class's short name, e.g. AircraftDataContainer, so two
            // containers with the same short name share one entry.
            string key = typeof(T).Name;
            if (NodeDict.ContainsKey(key))
            {
                return NodeDict[key] as T;
            }

            if (Data.Dict.ContainsKey(key))
            {
                // Read with Unity's JsonUtility, although SerializeNode writes with Json.NET;
                // JsonUtility fills the public fields of [Serializable] types.
                T node = DeserializeNode<T>(Data.Dict[key]);
                NodeDict.Add(key, node);
                return node;
            }

            // Null for a class, which makes ProfileNode.Data build the defaults.
            return default;
        }

        private static string SerializeNode(object node)
        {
            return JsonConvert.SerializeObject(node);
        }

        private static T DeserializeNode<T>(string json)
        {
            return JsonUtility.FromJson<T>(json);
        }

        public static void SaveNode<T>(T node) where T : class, new()
        {
            string key = typeof(T).Name;
            // The JSON is taken now, so later edits to the node reach the cache but not Dict until
            // the next SaveNode.
            string json = SerializeNode(node);
            if (NodeDict.ContainsKey(key))
            {
                NodeDict[key] = node;
            }
            else
            {
                NodeDict.Add(key, node);
            }

            if (Data.Dict.ContainsKey(key))
            {
                Data.Dict[key] = json;
            }
            else
            {
                Data.Dict.Add(key, json);
            }
        }

        private const string PREFS_SAVE_KEY = "key";

        public static ProfileData Load()
        {
            if (PlayerPrefs.HasKey(PREFS_SAVE_KEY))
            {
                var data = PlayerPrefs.GetString(PREFS_SAVE_KEY);
                return JsonConvert.DeserializeObject<ProfileData>(data);
            }

            // Without a stored key, a new profile with an empty Dict is returned and nothing is
            // written until Save.
            return new ProfileData();
        }
    }

    [System.Serializable]
    public class ProfileData
    {
        public string Version;
        public Dictionary<string, string> Dict = new Dictionary<string, string>();
    }

    /// <summary>
    /// Typed access to one stored node: TContainer is its data container and TSelf the node class
    /// itself, which supplies the defaults.
    /// </summary>
    public abstract class ProfileNode<TContainer, TSelf> where TContainer : class, new() where TSelf : ProfileNode<TContainer, TSelf>, new()
    {
        /// <summary>
        /// C# keeps separate static fields for each closed generic type, so every node class has
        /// its own instance and cached container.
        /// </summary>
        private static TSelf _instance;
        private static TContainer _data;

        public abstract TContainer GetDefaultData();

        public static TContainer Data
        {
            get
            {
                // The instance serves only to call GetDefaultData.
                if (_instance == null) _instance = new TSelf();
                if (_data == null)
                {
                    _data = ProfileManager.GetNode<TContainer>();
                    if (_data == null)
                    {
                        _data = _instance.GetDefaultData();
                        Debug.Log("Creating default node: " + typeof(TContainer).Name);
                        // SaveNode is called directly rather than Save, so a new default enters
                        // ProfileData.Dict whatever the tutorial step is.
                        ProfileManager.SaveNode(_data);
                    }

                    return _data;
                }

                return _data;
            }
        }

        public static void Reset()
        {
            if (_instance == null) _instance = new TSelf();
            _data = _instance.GetDefaultData();
            Save();
        }

        public static float GetSecondsSince(string dateTime)
        {
            // Returns -1 for an unparsable string; otherwise it gives local elapsed seconds, e.g.
            // 90 for a time 90 seconds ago, and a negative value for a future time.
            if (DateTime.TryParse(dateTime, out var result) == false) return -1;
            var time = DateTime.Now - result;
            return (float) time.TotalSeconds;
        }
        
        public static void Save()
        {
            // Applies to every node, TutorialData included: at Step 7 this returns, and at Step 8
            // the node is stored.
            if(TutorialData.Data.Step <= 7) return;
            
            ProfileManager.SaveNode(Data);
        }
    }
}
