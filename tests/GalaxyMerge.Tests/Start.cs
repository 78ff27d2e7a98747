using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GalaxyMerge.Tests
{
    /// <summary>
    /// Runs the built start as its own process, as a player would: a command script on standard
    /// input, a save folder of its own; returns all it printed.
    /// </summary>
    public static class Start
    {
        private static readonly string Dll = Path.Combine(Root(), "example", "bin",
            new DirectoryInfo(AppContext.BaseDirectory).Parent.Name, "net10.0", "GalaxyMerge.Example.dll");

        public static string NewSave()
        {
            return Path.Combine(Path.GetTempPath(), "GalaxyMerge.Start." + Guid.NewGuid().ToString("N"));
        }

        // A new save folder with the profile as the game writes it: each node of `nodes` (an object, or relaxed
        // JSON such as {TutorialDataContainer:{Completed:true}}) stored as text in the profile's key; `ints` are other prefs.
        public static string Saved(object nodes, string ints = "{}")
        {
            var dict = nodes is string text ? JObject.Parse(text) : JObject.FromObject(nodes);
            foreach (var node in dict.Properties())
            {
                node.Value = node.Value.ToString(Formatting.None);
            }
            var save = Directory.CreateDirectory(NewSave()).FullName;
            var key = new JObject { ["Dict"] = dict }.ToString(Formatting.None);
            File.WriteAllText(Path.Combine(save, "PlayerPrefs.json"), new JObject { ["Ints"] = JObject.Parse(ints), ["Strings"] = new JObject { ["key"] = key } }.ToString());
            return save;
        }

        public static string Run(string script, string save = null, Dictionary<string, string> env = null)
        {
            var info = new ProcessStartInfo("dotnet", "\"" + Dll + "\"")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
            };
            info.Environment["GALAXYMERGE_SAVE"] = save ?? NewSave();
            foreach (var pair in env ?? new Dictionary<string, string>())
            {
                info.Environment[pair.Key] = pair.Value;
            }
            using var process = Process.Start(info);
            var error = process.StandardError.ReadToEndAsync();
            process.StandardInput.Write(script.Replace("; ", "\n") + "\n");
            process.StandardInput.Close();
            var output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return output + error.Result;
        }

        public static string Root()
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "GalaxyMerge.sln")))
            {
                dir = dir.Parent;
            }
            return dir.FullName;
        }
    }
}
