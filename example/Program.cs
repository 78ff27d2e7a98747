/*
 * Drives the game from text commands. Main locates the repository by walking up to GalaxyMerge.sln
 * and points resources and the save folder there. It hooks window and loading events to print
 * [screen] lines, builds the Scene, and then reads one command per line from the file named by the
 * first argument, or from standard input. Each command sets key, pointer and mouse-button state
 * through Input, then advances whole frames with Frame, which steps the engine and reports loading
 * and progress-bar changes. PrintScreen and the helpers below it turn the live object tree into
 * text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using GalaxyMerge.Utils;
using GalaxyMerge.View.UI;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace GalaxyMerge.Example
{
    /// <summary>
    /// Unity's part: builds the scene, runs frames of 1/60 s and feeds the commands of a script (or standard
    /// input) to the game as input and application events; `screen` prints what a renderer would draw.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Every step is 1/60 s, so a duration in seconds becomes Math.Round(seconds * 60) frames:
        /// wait 0.5 runs 30 frames.
        /// </summary>
        private const float FRAME_TIME = 1f / 60f;
        private static readonly CultureInfo _invariant = CultureInfo.InvariantCulture;
        /// <summary>
        /// Loading progress values gathered since the last print; several can arrive in one frame,
        /// and they are printed together on one line.
        /// </summary>
        private static readonly List<float> _loadingSteps = new List<float>();
        /// <summary>
        /// The tenth (0 to 10) each progress bar showed last. A bar prints only when this changes,
        /// so nothing prints on the first frame a bar is seen.
        /// </summary>
        private static readonly Dictionary<ProgressBar, int> _barSteps = new Dictionary<ProgressBar, int>();

        /// <summary>
        /// The save folder comes from GALAXYMERGE_SAVE, defaulting to "save", and is created before
        /// the scene is built.
        /// </summary>
        public static int Main(string[] args)
        {
            EngineHost.ResourcesFolder = Path.Combine(FindRoot(), "src", "Resources");
            var save = Environment.GetEnvironmentVariable("GALAXYMERGE_SAVE");
            EngineHost.SetPersistentDataPath(string.IsNullOrEmpty(save) ? "save" : save);
            Directory.CreateDirectory(Application.persistentDataPath);

            Window.OnWindowShownGlobal += window => Console.WriteLine($"[screen] {window.GetType().Name} shown");
            Window.OnWindowHiddenGlobal += window => Console.WriteLine($"[screen] {window.GetType().Name} hidden");
            // Values are buffered; reaching 1 flushes them at once instead of waiting for the next
            // Frame.
            LoadingManager.OnProgressChanged += progress =>
            {
                _loadingSteps.Add(progress);
                if (progress >= 1f)
                {
                    PrintLoading();
                }
            };
            // The handlers are attached before Build, so events raised while the scene is built
            // are already printed.
            Scene.Build();

            using (var input = args.Length > 0 ? new StreamReader(args[0]) : Console.In)
            {
                string line;
                // The loop ends at end of input or when Run returns false. Run does all the work;
                // the loop only checks its result.
                while ((line = input.ReadLine()) != null && Run(line.Trim()))
                {
                }
            }

            return 0;
        }

        /// <summary>
        /// Walks up from the build output directory; reaching the file-system root without finding
        /// the solution file throws DirectoryNotFoundException.
        /// </summary>
        private static string FindRoot()
        {
            for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            {
                if (File.Exists(Path.Combine(dir.FullName, "GalaxyMerge.sln")))
                {
                    return dir.FullName;
                }
            }

            throw new DirectoryNotFoundException("GalaxyMerge.sln not found above " + AppContext.BaseDirectory);
        }

        // Runs one command; false ends the run.
        private static bool Run(string line)
        {
            // Blank lines and # lines are skipped without echo and do not advance time.
            if (line.Length == 0 || line.StartsWith("#"))
            {
                return true;
            }

            // The echo makes the output read as a transcript, with each command followed by what
            // it caused.
            Console.WriteLine("> " + line);
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            try
            {
                // Missing words raise IndexOutOfRangeException, and bad numbers or names raise
                // FormatException or ArgumentException. These are caught below, so one bad line is
                // reported and the run goes on.
                switch (words[0])
                {
                    case "wait":
                        Frames(Number(words[1]));
                        break;
                    case "key":
                        // The key is pressed for one frame, then released for one frame, so the
                        // game sees it down for exactly one frame.
                        Input.SetKey(Key(words[1]), true);
                        Frame();
                        Input.SetKey(Key(words[1]), false);
                        Frame();
                        break;
                    case "hold":
                        // hold K s keeps the key down for s seconds of frames, then gives one
                        // frame with it up.
                        Input.SetKey(Key(words[1]), true);
                        Frames(Number(words[2]));
                        Input.SetKey(Key(words[1]), false);
                        Frame();
                        break;
                    case "tap":
                        // tap x y moves the pointer to world point (x, y), then gives one frame
                        // pressed and one frame released.
                        Pointer(Point(words, 1));
                        Input.SetMouseButton(0, true);
                        Frame();
                        Input.SetMouseButton(0, false);
                        Frame();
                        break;
                    case "drag":
                        // The first word after drag decides the form: a non-number means an object
                        // name (drag parent/name x y [s]), otherwise a start point (drag x1 y1 x2
                        // y2 [s]). For drag 0 -4 2 3, named is false, the drag goes from (0, -4)
                        // to (2, 3), and a length of 5 is not above 5, so it takes the default 0.5
                        // s.
                        var named = !float.TryParse(words[1], NumberStyles.Float, _invariant, out _);
                        Drag(named ? Find(words[1]) : Point(words, 1), Point(words, named ? 2 : 3),
                            words.Length > (named ? 4 : 5) ? Number(words[named ? 4 : 5]) : 0.5f);
                        break;
                    case "call":
                        // call Type[n] Method args... invokes a public handler on a live object.
                        Call(words[1], words[2], words.Skip(3).ToArray());
                        break;
                    case "pause":
                    case "resume":
                        // Pause and resume do not advance any frames; the next wait or input
                        // command does.
                        EngineHost.SendApplicationPause(words[0] == "pause");
                        break;
                    case "quit":
                        // quit tears down the scene and stops reading, even when lines remain.
                        Quit();
                        return false;
                    case "screen":
                        PrintScreen();
                        break;
                    default:
                        Console.WriteLine("unknown command: " + words[0]);
                        break;
                }
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
            {
                Console.WriteLine($"bad command '{line}': {e.Message}");
            }

            // Application.Quit from the game ends the run as a quitting player would.
            if (EngineHost.QuitRequested)
            {
                Quit();
                return false;
            }

            return true;
        }

        // As Unity on exit: OnApplicationQuit, then the scene is unloaded (every object destroyed).
        private static void Quit()
        {
            // Only root objects are destroyed, since DestroyImmediate takes their children with
            // them. The go check skips objects that are already destroyed.
            EngineHost.SendApplicationQuit();
            foreach (var root in EngineHost.AllObjects.Where(go => go && go.transform.parent == null))
            {
                Object.DestroyImmediate(root);
            }
        }

        private static void Frames(float seconds)
        {
            // Stops early once the game has asked to quit, so no frames run after
            // Application.Quit. A duration under half a frame runs none.
            for (var i = (int)Math.Round(seconds / FRAME_TIME); i > 0 && !EngineHost.QuitRequested; i--)
            {
                Frame();
            }
        }

        /// <summary>
        /// Runs one engine step, then reports buffered loading progress and every progress bar
        /// whose tenth changed. For example, a bar moving from 0.38 to 0.41 goes from step 3 to
        /// step 4 and prints 41%.
        /// </summary>
        private static void Frame()
        {
            EngineHost.Step(FRAME_TIME);
            PrintLoading();
            // Only active bars are found. A hidden bar keeps its recorded step, so on reappearing
            // it prints only if its tenth changed in the meantime.
            foreach (var bar in Object.FindObjectsOfType<ProgressBar>())
            {
                var step = (int)(bar.Progress * 10f);
                if (_barSteps.TryGetValue(bar, out var last) && last != step)
                {
                    Console.WriteLine($"[screen] {Describe(bar.gameObject)} {Percent(bar.Progress)}");
                }

                _barSteps[bar] = step;
            }
        }

        // The loading bar follows LoadingManager, whose steps may all run within one frame.
        private static void PrintLoading()
        {
            if (_loadingSteps.Count > 0)
            {
                Console.WriteLine("[screen] LoadingWindow/bar loading " + string.Join(" ", _loadingSteps.Select(Percent)));
                _loadingSteps.Clear();
            }
        }

        /// <summary>
        /// Commands give world coordinates; they are converted through the main camera into the
        /// screen position the game reads.
        /// </summary>
        private static void Pointer(Vector3 world) => Input.SetMousePosition(Camera.main.WorldToScreenPoint(world));

        // Where the screen shows the object (parent/name as `screen` prints it): things that move are picked there.
        private static Vector3 Find(string name) =>
            Object.FindObjectsOfType<Transform>().FirstOrDefault(t => Describe(t.gameObject) == name)?.position
            ?? throw new ArgumentException("nothing shown as " + name);

        /// <summary>
        /// Presses at from for one frame, then moves the pointer evenly toward to over steps
        /// frames, with the last step landing exactly on it, and finally releases for one frame. A
        /// duration of 0.5 s gives 30 moves, and any duration still gives at least one.
        /// </summary>
        private static void Drag(Vector3 from, Vector3 to, float seconds)
        {
            Pointer(from);
            Input.SetMouseButton(0, true);
            Frame();
            var steps = Math.Max(1, (int)Math.Round(seconds / FRAME_TIME));
            for (var i = 1; i <= steps; i++)
            {
                Pointer(Vector3.Lerp(from, to, i / (float)steps));
                Frame();
            }

            Input.SetMouseButton(0, false);
            Frame();
        }

        // What a button or slider wired to the handler sends: a public method (no property setter) of the live object
        // (Type or Type[n]: the n-th one, active ones first), each parameter given as a number, bool or text (an
        // object parameter by its index among the live ones); a pointer handler gets the event system's pointer data.
        private static void Call(string typeWord, string methodName, string[] words)
        {
            // For AircraftSlotBehaviour[3], the index is 3 and the type name is
            // AircraftSlotBehaviour; without a bracket the index is 0, the first live object.
            var bracket = typeWord.IndexOf('[');
            var index = bracket < 0 ? 0 : int.Parse(typeWord.Substring(bracket + 1).TrimEnd(']'), _invariant);
            var type = FindType(bracket < 0 ? typeWord : typeWord.Substring(0, bracket));
            var target = Live(type).ElementAtOrDefault(index);
            // Public instance methods, inherited ones included, are matched by name and by the
            // number of given values. PointerEventData parameters are not counted because they are
            // supplied automatically.
            var method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public)
                .FirstOrDefault(m => m.Name == methodName && !m.Name.StartsWith("set_") && m.GetParameters().All(Sendable)
                    && m.GetParameters().Count(p => p.ParameterType != typeof(PointerEventData)) == words.Length);
            if (target == null || method == null)
            {
                Console.WriteLine(target == null ? $"no live {typeWord}" : $"{type.Name} has no handler {methodName} for {words.Length} value(s)");
                return;
            }

            // Words are consumed in parameter order, skipping PointerEventData slots, which each
            // get a fresh PointerEventData.
            var given = new Queue<string>(words);
            var values = method.GetParameters().Select(p => p.ParameterType == typeof(PointerEventData) ? new PointerEventData()
                : Convert(given.Dequeue(), p.ParameterType)).ToArray();
            try
            {
                // Exceptions thrown inside the handler arrive wrapped in TargetInvocationException
                // and print their inner exception. Conversion errors happen earlier, before the
                // call, and are not caught here.
                var result = method.Invoke(target, values);
                if (method.ReturnType != typeof(void))
                {
                    Console.WriteLine("= " + result);
                }
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine("Exception: " + e.InnerException);
            }
        }

        /// <summary>
        /// Admits only parameter types a word can express: primitives, enums, strings, engine
        /// objects by index, and the pointer data filled in automatically.
        /// </summary>
        private static bool Sendable(ParameterInfo parameter)
        {
            var type = parameter.ParameterType;
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(PointerEventData) || typeof(Object).IsAssignableFrom(type);
        }

        private static Type FindType(string name) =>
            new[] { typeof(Window).Assembly, typeof(Object).Assembly, typeof(Program).Assembly }.SelectMany(a => a.GetTypes())
                .FirstOrDefault(t => t.Name == name || t.FullName == name) ?? throw new ArgumentException("unknown type " + name);

        private static List<Object> Live(Type type) =>
            Object.FindObjectsOfType(type, true).OrderBy(o => o is Component c && !c.gameObject.activeInHierarchy).ToList();

        private static object Convert(string word, Type type)
        {
            // Enum names ignore case. An engine object is picked by its index into Live, so "0" is
            // the first live one. Everything else goes through ChangeType with the invariant
            // culture, so numbers use a dot.
            if (type.IsEnum)
            {
                return Enum.Parse(type, word, true);
            }

            if (typeof(Object).IsAssignableFrom(type))
            {
                return Live(type)[int.Parse(word, _invariant)];
            }

            return System.Convert.ChangeType(word, type, _invariant);
        }

        private static float Number(string word) => float.Parse(word, _invariant);

        /// <summary>
        /// Key names ignore case: space and Space both give KeyCode.Space.
        /// </summary>
        private static KeyCode Key(string word) => Enum.Parse<KeyCode>(word, true);

        /// <summary>
        /// z is always 0, so commands address the 2D plane.
        /// </summary>
        private static Vector3 Point(string[] words, int at) => new Vector3(Number(words[at]), Number(words[at + 1]), 0f);

        // The stand-in renderer: each shown window with its texts, fills and images (one line per shop card),
        // then what the camera sees of the world.
        private static void PrintScreen()
        {
            Console.WriteLine($"== screen at {Time.time.ToString("0.00", _invariant)} s");
            // Windows are searched including inactive objects, and only those reporting IsShown
            // are printed.
            foreach (var window in Object.FindObjectsOfType<Window>(true).Where(w => w.IsShown))
            {
                var groups = new Dictionary<GameObject, List<string>>();
                // Widgets on inactive children are left out, because includeInactive is not
                // passed.
                foreach (var widget in window.GetComponentsInChildren<Behaviour>())
                {
                    // Each widget gives at most one entry: non-empty text, a partly filled image
                    // as a percentage, an image's sprite name, a slider value, or a disabled
                    // button. An image at fillAmount 0.25 prints as name 25%; a full image with
                    // sprite star_full prints as name:star_full.
                    var entry = widget switch
                    {
                        TMP_Text text when text.text.Length > 0 => $"{text.name}={text.text.Replace("\n", " | ")}",
                        Image image when image.fillAmount < 1f => $"{image.name} {Percent(image.fillAmount)}",
                        Image image when image.sprite != null => $"{image.name}:{image.sprite.name}",
                        Slider slider => $"{slider.name}={slider.value.ToString(_invariant)}",
                        Button button when !button.interactable => $"{button.name}:off",
                        _ => null
                    };
                    // Climbs from the widget to the nearest object (itself included) that carries
                    // a Window or ShopItem<> behaviour, stopping at the window; entries grouped on
                    // that object share one line.
                    var group = widget.transform;
                    while (group != window.transform && !group.GetComponents<MonoBehaviour>().Any(IsCard))
                    {
                        group = group.parent;
                    }

                    if (entry != null)
                    {
                        (groups.TryGetValue(group.gameObject, out var list) ? list : groups[group.gameObject] = new List<string>()).Add(entry);
                    }
                }

                Console.WriteLine($"[{window.GetType().Name}]");
                foreach (var group in groups)
                {
                    // Entries on the window itself have no prefix; card lines start with the
                    // card's name with (Clone) removed.
                    Console.WriteLine("  " + (group.Key == window.gameObject ? "" : Strip(group.Key.name) + ": ") + string.Join("  ", group.Value));
                }
            }

            var camera = Camera.main;
            // Keeps world sprites that are enabled, have a sprite, are not nearly transparent, sit
            // outside every window, and lie in view within the margin.
            var sprites = Object.FindObjectsOfType<SpriteRenderer>()
                .Where(r => r.enabled && r.sprite != null && r.color.a > 0.05f && r.GetComponentInParent<Window>(true) == null && InView(camera, r.transform.position))
                .ToList();
            var eye = camera.transform.position;
            // The camera position is printed only once it has moved off the origin in x or y.
            Console.WriteLine("[world]" + (eye.x == 0f && eye.y == 0f ? "" : $" camera moved to ({eye.x.ToString("0.00", _invariant)}, {eye.y.ToString("0.00", _invariant)})"));
            foreach (var kind in sprites.GroupBy(r => r.sprite.name))
            {
                // More than four renderers sharing a sprite name collapse into one count line,
                // such as bullet x12.
                if (kind.Count() > 4)
                {
                    Console.WriteLine($"  {kind.Key} x{kind.Count()}");
                    continue;
                }

                foreach (var renderer in kind)
                {
                    var p = renderer.transform.position;
                    Console.WriteLine($"  {Describe(renderer.gameObject)} ({p.x.ToString("0.0", _invariant)}, {p.y.ToString("0.0", _invariant)}) {kind.Key}");
                }
            }

            var texts = Object.FindObjectsOfType<TMP_Text>()
                .Where(t => t.text.Length > 0 && t.color.a > 0.05f && t.GetComponentInParent<Window>(true) == null && InView(camera, t.transform.position))
                .Select(t => $"{Strip(t.name)}={t.text.Replace("\n", " | ")}").ToList();
            if (texts.Count > 0)
            {
                Console.WriteLine("  texts: " + string.Join("  ", texts));
            }
        }

        /// <summary>
        /// Rounds to whole percent: 0.416 prints 42%.
        /// </summary>
        private static string Percent(float fraction) => (fraction * 100f).ToString("0", _invariant) + "%";

        /// <summary>
        /// Checks the whole base chain, so any Window subclass and any class derived from a
        /// constructed ShopItem&lt;&gt; counts as a card.
        /// </summary>
        private static bool IsCard(MonoBehaviour behaviour)
        {
            for (var type = behaviour.GetType(); type != null; type = type.BaseType)
            {
                if (type == typeof(Window) || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(ShopItem<>)))
                {
                    return true;
                }
            }

            return false;
        }

        private static bool InView(Camera camera, Vector3 position)
        {
            var viewport = camera.WorldToViewportPoint(position);
            // Viewport coordinates run 0 to 1 across the view; the 0.05 margin also counts things
            // just past the edges.
            return viewport.x > -0.05f && viewport.x < 1.05f && viewport.y > -0.05f && viewport.y < 1.05f;
        }

        /// <summary>
        /// Gives parent/name with (Clone) removed, the form used by both the drag command and the
        /// screen printout; a root object is shown by its name alone.
        /// </summary>
        private static string Describe(GameObject go) =>
            (go.transform.parent == null ? "" : Strip(go.transform.parent.name) + "/") + Strip(go.name);

        private static string Strip(string name) => name.Replace("(Clone)", "");
    }
}
