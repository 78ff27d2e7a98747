using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using GalaxyMerge.Profile;
using UnityEngine;
using Object = UnityEngine.Object;

namespace GalaxyMerge.Tests
{
    /// <summary>
    /// The game's data from src/Resources, PlayerPrefs in a new folder and no profile node cached:
    /// every test starts as a first run. Scene objects a test adds are destroyed after it.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        private static readonly string SaveRoot = Path.Combine(Path.GetTempPath(), "GalaxyMerge.Tests." + Environment.ProcessId);
        private readonly List<GameObject> _objects = new List<GameObject>();

        static GameTest()
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "GalaxyMerge.sln")))
            {
                dir = dir.Parent;
            }
            EngineHost.ResourcesFolder = Path.Combine(dir.FullName, "src", "Resources");
        }

        protected GameTest()
        {
            EngineHost.SetPersistentDataPath(Path.Combine(SaveRoot, Guid.NewGuid().ToString("N")));
            ReloadProfile();
        }

        // Forgets every cached node, so the next read deserializes what PlayerPrefs hold on disk.
        protected static void ReloadProfile()
        {
            const BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Static;
            EngineHost.SetPersistentDataPath(Application.persistentDataPath);
            typeof(ProfileManager).GetField("_data", flags).SetValue(null, null);
            ((IDictionary)typeof(ProfileManager).GetField("NodeDict", flags).GetValue(null)).Clear();
            foreach (var type in typeof(ProfileManager).Assembly.GetTypes())
            {
                if (type.BaseType is { IsGenericType: true } node && node.GetGenericTypeDefinition() == typeof(ProfileNode<,>))
                {
                    node.GetField("_data", flags).SetValue(null, null);
                }
            }
        }

        protected T Add<T>() where T : Component
        {
            var go = new GameObject(typeof(T).Name);
            _objects.Add(go);
            return go.AddComponent<T>();
        }

        // A scene reference the inspector would hold.
        protected static void Wire(Component target, string field, object value)
        {
            target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
        }

        public void Dispose()
        {
            _objects.ForEach(Object.DestroyImmediate);
            if (Directory.Exists(SaveRoot))
            {
                Directory.Delete(SaveRoot, true);
            }
        }
    }
}
