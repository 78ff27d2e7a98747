// Stand-in for the studio's Google-sheet config library (not available here): CSV sheets, local copy in Resources or HTTP download
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;

namespace SwiftGoogleSheetParser
{
    public interface IUniqueItem
    {
        string UniqueId { get; }
    }

    public interface ILoadable
    {
        bool IsLoaded { get; }
        void Load(Action onFinish);
    }

    /// <summary>
    /// Reads cells of one of the game's own types (Type); the first parser of a field's type wins.
    /// </summary>
    public interface ICustomStringParser
    {
        Type Type { get; }
        object Parse(string value);
    }

    public abstract class DownloadableObject : ScriptableObject, ILoadable
    {
        private const string SHEETS_URL_VARIABLE = "GALAXYMERGE_SHEETS_URL";

        private static readonly HttpClient _http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        private static SheetDownloadRunner _runner;

        public bool UseLocalData;

        [NonSerialized] private bool _hasData;

        public bool IsLoaded { get; private set; }

        protected abstract string ResourcesFolder { get; }

        protected abstract ICustomStringParser[] GetCustomParsers();

        // Replaces the data with the rows of one sheet; throws (keeping the old data) when the text does not parse.
        protected abstract void SetData(List<Dictionary<string, string>> rows);

        public void Load(Action onFinish)
        {
            if (UseLocalData)
            {
                ReadLocalData();
                IsLoaded = true;
                onFinish();
                return;
            }

            StartDownloading(success =>
            {
                IsLoaded = true;
                onFinish();
            });
        }

        public void StartDownloading(Action<bool> onFinished)
        {
            var baseUrl = Environment.GetEnvironmentVariable(SHEETS_URL_VARIABLE);
            var url = string.IsNullOrEmpty(baseUrl) ? name + ".csv" : baseUrl.TrimEnd('/') + "/" + name + ".csv";
            var request = string.IsNullOrEmpty(baseUrl)
                ? Task.FromException<string>(new InvalidOperationException(SHEETS_URL_VARIABLE + " is not set"))
                : _http.GetStringAsync(url);
            if (!_runner)
            {
                _runner = new GameObject("SheetDownloads").AddComponent<SheetDownloadRunner>();
            }
            _runner.StartCoroutine(WaitForDownload(url, request, onFinished));
        }

        // Polls the request every frame, so the result is applied and reported on the game's thread, never
        // before the next frame (as a real download).
        private IEnumerator WaitForDownload(string url, Task<string> request, Action<bool> onFinished)
        {
            // The host runs frames faster than real time: the frame waits for the answer (the client's
            // timeout bounds it), so a run gives the same result however fast the server is.
            ((IAsyncResult)request).AsyncWaitHandle.WaitOne();
            do
            {
                yield return null;
            }
            while (!request.IsCompleted);

            var success = request.Status == TaskStatus.RanToCompletion;
            if (!success)
            {
                Debug.LogWarning("Sheet " + name + ": download of " + url + " failed: " +
                                 (request.Exception?.GetBaseException().Message ?? "timed out"));
            }
            else
            {
                try
                {
                    SetData(SheetCsv.Read(request.Result));
                    _hasData = true;
                }
                catch (Exception e)
                {
                    success = false;
                    Debug.LogError("Sheet " + name + ": downloaded data does not parse: " + e.Message);
                }
            }
            Debug.Log("Sheet " + name + (success ? ": downloaded" : ": keeps its current data"));
            onFinished?.Invoke(success);
        }

        protected void EnsureData()
        {
            if (!_hasData)
            {
                ReadLocalData();
            }
        }

        // The local copy is every text asset in ResourcesFolder, read in name order.
        private void ReadLocalData()
        {
            _hasData = true;
            var rows = new List<Dictionary<string, string>>();
            foreach (var text in Resources.LoadAll<TextAsset>(ResourcesFolder).OrderBy(t => t.name, StringComparer.Ordinal))
            {
                rows.AddRange(SheetCsv.Read(text.text));
            }
            if (rows.Count == 0)
            {
                Debug.LogError("Sheet " + name + ": no rows in Resources/" + ResourcesFolder);
            }
            SetData(rows);
        }

        protected static TSelf FindAsset<TSelf>() where TSelf : DownloadableObject
        {
            var asset = Resources.Load<TSelf>("Configs/" + typeof(TSelf).Name);
            if (asset == null)
            {
                Debug.LogError("Config asset Resources/Configs/" + typeof(TSelf).Name + " not found");
            }
            return asset;
        }

        protected List<T> ToItems<T>(List<Dictionary<string, string>> rows)
        {
            var parsers = GetCustomParsers() ?? Array.Empty<ICustomStringParser>();
            var items = new List<T>(rows.Count);
            foreach (var row in rows)
            {
                var item = Activator.CreateInstance<T>();
                foreach (var cell in row)
                {
                    var field = typeof(T).GetField(cell.Key, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                    if (field == null || (cell.Value.Length == 0 && !field.FieldType.IsArray))
                    {
                        continue;
                    }
                    try
                    {
                        field.SetValue(item, ParseCell(cell.Value, field.FieldType, parsers));
                    }
                    catch (Exception e)
                    {
                        throw new FormatException("Sheet " + name + ", column " + cell.Key + ": cannot read '" + cell.Value +
                                                  "' as " + field.FieldType.Name + " (" + e.Message + ")", e);
                    }
                }
                items.Add(item);
            }
            return items;
        }

        private static object ParseCell(string text, Type type, ICustomStringParser[] parsers)
        {
            foreach (var parser in parsers)
            {
                if (parser.Type == type)
                {
                    return parser.Parse(text);
                }
            }

            if (type == typeof(string))
            {
                return text;
            }
            if (type.IsArray)
            {
                var parts = text.Length == 0 ? Array.Empty<string>() : text.Split(';');
                var array = Array.CreateInstance(type.GetElementType(), parts.Length);
                for (var i = 0; i < parts.Length; i++)
                {
                    array.SetValue(ParseCell(parts[i].Trim(), type.GetElementType(), parsers), i);
                }
                return array;
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, text, true);
            }
            if (type == typeof(bool))
            {
                return text == "1" || (text != "0" && bool.Parse(text));
            }
            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }
    }

    public abstract class SheetSingleton<T, TSelf> : DownloadableObject where TSelf : SheetSingleton<T, TSelf>
    {
        private static TSelf _instance;

        [NonSerialized] private T _main;

        public static TSelf Instance
        {
            get
            {
                if (!_instance)
                {
                    _instance = FindAsset<TSelf>();
                }
                return _instance;
            }
        }

        public static T Main
        {
            get
            {
                Instance.EnsureData();
                return Instance._main;
            }
        }

        protected override void SetData(List<Dictionary<string, string>> rows)
        {
            var items = ToItems<T>(rows);
            _main = items.Count > 0 ? items[0] : default;
        }
    }

    public abstract class SheetDictionarySingleton<T, TSelf> : DownloadableObject
        where T : IUniqueItem where TSelf : SheetDictionarySingleton<T, TSelf>
    {
        private static TSelf _instance;

        [NonSerialized] private List<T> _items = new List<T>();

        public static TSelf Instance
        {
            get
            {
                if (!_instance)
                {
                    _instance = FindAsset<TSelf>();
                }
                return _instance;
            }
        }

        public List<T> Items
        {
            get
            {
                EnsureData();
                return _items;
            }
        }

        public T GetById(string id)
        {
            return Items.Find(item => item.UniqueId == id);
        }

        public abstract void OnItemsDownloaded(List<T> items);

        protected override void SetData(List<Dictionary<string, string>> rows)
        {
            _items = ToItems<T>(rows);
            OnItemsDownloaded(_items);
        }
    }

    /// <summary>
    /// Runs the download coroutines; one hidden object for the whole game.
    /// </summary>
    internal sealed class SheetDownloadRunner : MonoBehaviour
    {
    }

    /// <summary>
    /// CSV: first row = column names; quoted cells may hold commas, quotes ("") and line breaks.
    /// </summary>
    internal static class SheetCsv
    {
        public static List<Dictionary<string, string>> Read(string csv)
        {
            var lines = Split(csv);
            var rows = new List<Dictionary<string, string>>();
            if (lines.Count == 0)
            {
                return rows;
            }

            var header = lines[0].Select(h => h.Trim()).ToList();
            foreach (var cells in lines.Skip(1))
            {
                var row = new Dictionary<string, string>();
                for (var i = 0; i < header.Count; i++)
                {
                    if (header[i].Length > 0)
                    {
                        row[header[i]] = i < cells.Count ? cells[i].Trim() : "";
                    }
                }
                rows.Add(row);
            }
            return rows;
        }

        private static List<List<string>> Split(string csv)
        {
            var lines = new List<List<string>>();
            var line = new List<string>();
            var cell = new StringBuilder();
            var quoted = false;
            for (var i = 0; i < csv.Length; i++)
            {
                var c = csv[i];
                if (quoted)
                {
                    if (c != '"')
                    {
                        cell.Append(c);
                    }
                    else if (i + 1 < csv.Length && csv[i + 1] == '"')
                    {
                        cell.Append('"');
                        i++;
                    }
                    else
                    {
                        quoted = false;
                    }
                }
                else if (c == '"')
                {
                    quoted = true;
                }
                else if (c == ',')
                {
                    line.Add(cell.ToString());
                    cell.Clear();
                }
                else if (c == '\n' || c == '\r')
                {
                    EndLine(lines, line, cell);
                    line = new List<string>();
                }
                else
                {
                    cell.Append(c);
                }
            }
            EndLine(lines, line, cell);
            return lines;
        }

        // Blank lines are skipped.
        private static void EndLine(List<List<string>> lines, List<string> line, StringBuilder cell)
        {
            line.Add(cell.ToString());
            cell.Clear();
            if (line.Count > 1 || line[0].Trim().Length > 0)
            {
                lines.Add(line);
            }
        }
    }
}
