// Stand-in for Unity's player executable: loads every assembly in its folder, calls the [RuntimeInitializeOnLoadMethod]
// methods, creates the --start object, runs frames and reads commands on standard input, one a line:
//   frames N | click PATH | hold PATH FRAMES | drag PATH DX DY | hover PATH | type PATH TEXT | key KEY | screen | quit
//   (lines starting with # are skipped; the Nth from 0 of same-named siblings is Name[N])
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityPlayer
{
    public static class Program
    {
        static readonly List<Assembly> s_Assemblies = new List<Assembly>();

        /// <summary>Exits the process when the program ends (threads the scripts started do not keep it alive).</summary>
        public static int Main(string[] args)
        {
            // Environment.Exit ends the process with Run's code even while threads the scripts
            // started are still running, whereas a Unity player keeps running until
            // Application.Quit or until its window closes.
            int code = Run(args);
            Console.Out.Flush();
            Environment.Exit(code);
            return code;
        }

        static int Run(string[] args)
        {
            Console.OutputEncoding = new UTF8Encoding(false);
            string start = null;
            for (int i = 0; i < args.Length - 1; i++)
                if (args[i] == "--start") start = args[i + 1];

            PlayerWindow.Open(args);
            LoadAssemblies();
            var inits = InitMethods();
            foreach (var m in inits.Where(p => p.Key != RuntimeInitializeLoadType.AfterSceneLoad)) Call(m.Value);
            // Unity loads the build's first scene between the BeforeSceneLoad and AfterSceneLoad
            // calls; this player has no scenes and instead adds the --start component to a new
            // GameObject named after its type, exiting with 1 when neither the full name nor
            // exactly one short name matches a component type.
            if (start != null && !CreateStart(start)) return 1;
            foreach (var m in inits.Where(p => p.Key == RuntimeInitializeLoadType.AfterSceneLoad)) Call(m.Value);

            // A Unity player advances frames on its own clock; here one frame runs after start-up,
            // later frames run only when a command on standard input asks for them, and the end of
            // input quits.
            if (!RunFrames(1)) return PlayerLoopRunner.ExitCode;
            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                if (!Command(line)) return PlayerLoopRunner.ExitCode;
            }
            PlayerLoopRunner.Quit();
            return PlayerLoopRunner.ExitCode;
        }

        /// <summary>Runs n frames; false once the program has quit.</summary>
        static bool RunFrames(int n)
        {
            PlayerLoopRunner.RunFrames(n);
            return !PlayerLoopRunner.HasQuit;
        }

        static void LoadAssemblies()
        {
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            var self = typeof(Program).Assembly;
            foreach (var file in Directory.GetFiles(folder).Where(f => f.EndsWith(".dll", StringComparison.OrdinalIgnoreCase) || f.EndsWith(".exe", StringComparison.OrdinalIgnoreCase)).OrderBy(f => f, StringComparer.Ordinal))
            {
                AssemblyName name;
                try { name = AssemblyName.GetAssemblyName(file); }
                catch (Exception) { continue; }
                if (name.Name == self.GetName().Name) continue;
                try { s_Assemblies.Add(Assembly.Load(name)); }
                catch (Exception e) { Console.Error.WriteLine("UnityPlayer: cannot load " + Path.GetFileName(file) + ": " + e.Message); }
            }
        }

        static IEnumerable<Type> Types(Assembly a)
        {
            try { return a.GetTypes(); }
            catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
            catch (Exception) { return new Type[0]; }
        }

        /// <summary>The static [RuntimeInitializeOnLoadMethod] methods, in Unity's order of load types.</summary>
        static List<KeyValuePair<RuntimeInitializeLoadType, MethodInfo>> InitMethods()
        {
            var order = new[] { RuntimeInitializeLoadType.SubsystemRegistration, RuntimeInitializeLoadType.AfterAssembliesLoaded, RuntimeInitializeLoadType.BeforeSplashScreen, RuntimeInitializeLoadType.BeforeSceneLoad, RuntimeInitializeLoadType.AfterSceneLoad };
            var list = new List<KeyValuePair<RuntimeInitializeLoadType, MethodInfo>>();
            foreach (var a in s_Assemblies)
                foreach (var t in Types(a))
                {
                    MethodInfo[] methods;
                    try { methods = t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly); }
                    catch (Exception) { continue; }
                    foreach (var m in methods)
                    {
                        RuntimeInitializeOnLoadMethodAttribute attr;
                        try { attr = (RuntimeInitializeOnLoadMethodAttribute)m.GetCustomAttributes(typeof(RuntimeInitializeOnLoadMethodAttribute), false).FirstOrDefault(); }
                        catch (Exception) { continue; }
                        if (attr != null && m.GetParameters().Length == 0 && !m.ContainsGenericParameters)
                            list.Add(new KeyValuePair<RuntimeInitializeLoadType, MethodInfo>(attr.loadType, m));
                    }
                }
            // OrderBy is stable, so methods of one load type keep the order of the sorted assembly
            // files and of reflection's listing, an order Unity does not promise.
            return list.OrderBy(p => Array.IndexOf(order, p.Key)).ToList();
        }

        static void Call(MethodInfo m)
        {
            try { m.Invoke(null, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
        }

        static bool CreateStart(string typeName)
        {
            Type type = null;
            foreach (var a in s_Assemblies)
            {
                type = a.GetType(typeName, false);
                if (type != null) break;
            }
            if (type == null)
            {
                var matches = s_Assemblies.SelectMany(Types).Where(t => t.Name == typeName).ToList();
                if (matches.Count == 1) type = matches[0];
            }
            if (type == null || !typeof(Component).IsAssignableFrom(type))
            {
                Console.WriteLine("error: no component type " + typeName);
                return false;
            }
            new GameObject(type.Name).AddComponent(type);
            return true;
        }

        // ---- commands ----
        static bool Command(string line)
        {
            int sp = line.IndexOf(' ');
            string cmd = sp < 0 ? line : line.Substring(0, sp);
            string rest = sp < 0 ? "" : line.Substring(sp + 1).Trim();
            switch (cmd)
            {
                case "frames":
                    int n;
                    if (!int.TryParse(rest, NumberStyles.Integer, CultureInfo.InvariantCulture, out n) || n < 0) { Console.WriteLine("error: frames needs a number"); return true; }
                    return RunFrames(n);
                case "click":
                case "hold":
                case "drag":
                case "hover":
                    {
                        // PATH may hold spaces: the numbers are the last words
                        string[] words = rest.Split(' ');
                        int numbers = cmd == "drag" ? 2 : cmd == "hold" ? 1 : 0, frames = 1;
                        float dx = 0, dy = 0;
                        string path = string.Join(" ", words.Take(words.Length - numbers));
                        if (words.Length <= numbers || (cmd == "hold" && !(int.TryParse(words[words.Length - 1], NumberStyles.Integer, CultureInfo.InvariantCulture, out frames) && frames > 0)) ||
                            (cmd == "drag" && !(float.TryParse(words[words.Length - 2], NumberStyles.Float, CultureInfo.InvariantCulture, out dx) && float.TryParse(words[words.Length - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out dy))))
                        { Console.WriteLine("error: " + cmd + " needs PATH" + (cmd == "drag" ? " DX DY" : cmd == "hold" ? " FRAMES" : "")); return true; }
                        var go = FindPath(path);
                        if (go == null) { Console.WriteLine("error: no object at " + path); return true; }
                        if (!go.activeInHierarchy) { Console.WriteLine("error: " + path + " is not active"); return true; }
                        if (cmd == "drag") EventSystem.SimulateDrag(go, new Vector2(dx, dy), 5);
                        else if (cmd == "hover") EventSystem.SimulateHover(go);
                        else EventSystem.SimulateClick(go, frames);
                        return RunFrames(1);
                    }
                case "type":
                    {
                        string path, text;
                        var field = FindInputField(rest, out path, out text);
                        if (field == null) { Console.WriteLine("error: no input field at " + (path ?? rest)); return true; }
                        var uguiField = field as InputField;
                        if (!(uguiField != null ? InputField.SimulateTyping(uguiField, text) : TypeInto((Selectable)field, text)))
                            Console.WriteLine("error: " + path + " does not take input");
                        return RunFrames(1);
                    }
                case "key":
                    {
                        KeyCode key;
                        if (!TryKey(rest, out key)) { Console.WriteLine("error: unknown key " + rest); return true; }
                        Input.SimulateKeyPress(key);
                        return RunFrames(1);
                    }
                case "screen":
                    Screen();
                    return RunFrames(1);
                case "quit":
                    PlayerLoopRunner.Quit();
                    return false;
                default:
                    Console.WriteLine("error: unknown command " + cmd);
                    return true;
            }
        }

        static bool TryKey(string name, out KeyCode key)
        {
            key = KeyCode.None;
            if (string.IsNullOrEmpty(name)) return false;
            if (name.Length == 1 && char.IsDigit(name[0])) { key = KeyCode.Alpha0 + (name[0] - '0'); return true; }
            if (name.Equals("enter", StringComparison.OrdinalIgnoreCase)) { key = KeyCode.Return; return true; }
            return Enum.TryParse(name, true, out key) && Enum.IsDefined(typeof(KeyCode), key);
        }

        /// <summary>
        /// An object by its full hierarchy path ("Canvas/Panel/Button"); the first (active) match among same-named objects, or
        /// the Nth from 0 of the same-named siblings where a name is written "Name[N]", as screen prints it.
        /// </summary>
        static GameObject FindPath(string path)
        {
            string[] parts = path.Trim().Trim('/').Split('/');
            if (parts.Length == 0 || parts[0].Length == 0) return null;
            GameObject found = null;
            foreach (var root in Named(Roots(), parts[0]))
            {
                var go = Walk(root, parts, 1);
                if (go != null && go.activeInHierarchy) return go;
                if (go != null && found == null) found = go;
            }
            return found;
        }
        static GameObject Walk(Transform t, string[] parts, int i)
        {
            if (i == parts.Length) return t.gameObject;
            GameObject inactive = null;
            foreach (var child in Named(Children(t), parts[i]))
            {
                var go = Walk(child, parts, i + 1);
                if (go != null && go.activeInHierarchy) return go;
                if (go != null && inactive == null) inactive = go;
            }
            return inactive;
        }
        static IEnumerable<Transform> Roots() { return PlayerLoopRunner.SceneObjects().Where(g => g.transform.parent == null).Select(g => g.transform); }
        static IEnumerable<Transform> Children(Transform t) { return Enumerable.Range(0, t.childCount).Select(t.GetChild); }
        /// <summary>The siblings named part, or the Nth of those named Name where part is "Name[N]" and none is named part.</summary>
        static IEnumerable<Transform> Named(IEnumerable<Transform> siblings, string part)
        {
            var named = siblings.Where(s => s.name == part).ToList();
            var m = Regex.Match(part, @"^(.*)\[(\d{1,9})\]$");
            return named.Count > 0 || !m.Success ? named : siblings.Where(s => s.name == m.Groups[1].Value).Skip(int.Parse(m.Groups[2].Value)).Take(1);
        }
        /// <summary>The path of an object as FindPath reads it: "Name[N]" for the Nth (from 0) of same-named siblings past the first.</summary>
        static string PathOf(Transform t, List<Transform> roots)
        {
            int n = (t.parent != null ? Children(t.parent) : roots).TakeWhile(s => s != t).Count(s => s.name == t.name);
            return (t.parent != null ? PathOf(t.parent, roots) + "/" : "") + t.name + (n > 0 ? "[" + n + "]" : "");
        }

        /// <summary>
        /// Typing into an input field of the parts' own (a Selectable that takes OnUpdateSelected, as uGUI's does): it is selected,
        /// takes focus in a frame, gets the text as typed keys the next frame (an empty text is a backspace), then is left.
        /// </summary>
        static bool TypeInto(Selectable field, string text)
        {
            if (!field.IsActive() || !field.IsInteractable()) return false;
            var es = EventSystem.EnsureCurrent();
            es.SetSelectedGameObject(field.gameObject);
            if (!RunFrames(1)) return false;
            Input.SimulateText(text.Length > 0 ? text : "\b");
            if (!RunFrames(1)) return false;
            es.SetSelectedGameObject(null);
            return true;
        }

        /// <summary>An input field at go: uGUI's, or one of the parts' own (a Selectable taking OnUpdateSelected).</summary>
        static Component TypeTarget(GameObject go)
        {
            if (go == null) return null;
            var field = go.GetComponent<InputField>();
            if (field != null) return field;
            return go.GetComponents<Selectable>().FirstOrDefault(s => s is IUpdateSelectedHandler);
        }

        /// <summary>"PATH TEXT": PATH may be quoted; otherwise the longest prefix naming an input field is the path.</summary>
        static Component FindInputField(string rest, out string path, out string text)
        {
            path = null; text = "";
            if (rest.StartsWith("\""))
            {
                int end = rest.IndexOf('"', 1);
                if (end < 0) return null;
                path = rest.Substring(1, end - 1);
                text = rest.Substring(end + 1).TrimStart();
                return TypeTarget(FindPath(path));
            }
            var spaces = new List<int>();
            for (int i = 0; i < rest.Length; i++) if (rest[i] == ' ') spaces.Add(i);
            spaces.Add(rest.Length);
            for (int k = spaces.Count - 1; k >= 0; k--)
            {
                string p = rest.Substring(0, spaces[k]);
                var field = TypeTarget(FindPath(p));
                if (field == null) continue;
                path = p;
                text = spaces[k] < rest.Length ? rest.Substring(spaces[k] + 1) : "";
                return field;
            }
            path = rest.Split(' ')[0];
            return null;
        }

        /// <summary>Every active object by its full path, with the state of its UI components.</summary>
        static void Screen()
        {
            var sb = new StringBuilder();
            var roots = Roots().ToList();
            foreach (var go in PlayerLoopRunner.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                sb.Append(PathOf(go.transform, roots));
                foreach (var c in go.GetComponents<Component>())
                {
                    string s = Describe(c);
                    if (s != null) sb.Append("  [").Append(s).Append(']');
                }
                sb.Append('\n');
            }
            Console.Write(sb.ToString());
            Console.Out.Flush();
        }

        static string Q(string s) { return "\"" + (s ?? "").Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\r", "").Replace("\"", "\\\"") + "\""; }
        static string F(float f) { return f.ToString("0.###", CultureInfo.InvariantCulture); }
        static string Off(Behaviour b) { return b.enabled ? "" : " disabled"; }

        static string Describe(Component c)
        {
            var inputField = c as InputField;
            if (inputField != null) return "InputField " + Q(inputField.text) + (inputField.interactable ? "" : " not-interactable") + (inputField.readOnly ? " read-only" : "") + Off(inputField);
            var text = c as Text;
            if (text != null) return "Text " + Q(text.text) + Off(text);
            var toggle = c as Toggle;
            if (toggle != null) return "Toggle isOn=" + (toggle.isOn ? "true" : "false") + (toggle.interactable ? "" : " not-interactable") + Off(toggle);
            var slider = c as Slider;
            if (slider != null) return "Slider value=" + F(slider.value) + " [" + F(slider.minValue) + ".." + F(slider.maxValue) + "]" + (slider.interactable ? "" : " not-interactable") + Off(slider);
            var scrollbar = c as Scrollbar;
            if (scrollbar != null) return "Scrollbar value=" + F(scrollbar.value) + Off(scrollbar);
            var dropdown = c as Dropdown;
            if (dropdown != null)
                return "Dropdown value=" + dropdown.value + " " + Q(dropdown.options.Count > 0 && dropdown.value < dropdown.options.Count ? dropdown.options[dropdown.value].text : "") +
                       " options=" + dropdown.options.Count + (dropdown.interactable ? "" : " not-interactable") + Off(dropdown);
            var button = c as Button;
            if (button != null) return "Button" + (button.interactable ? "" : " not-interactable") + Off(button);
            var scroll = c as ScrollRect;
            if (scroll != null) return "ScrollRect position=" + F(scroll.horizontalNormalizedPosition) + "," + F(scroll.verticalNormalizedPosition) + Off(scroll);
            var image = c as Image;
            if (image != null) return image.sprite != null || image.type == Image.Type.Filled ? "Image" + (image.sprite != null ? " " + Q(image.sprite.name) : "") + (image.type == Image.Type.Filled ? " fill=" + F(image.fillAmount) : "") + Off(image) : null;
            var raw = c as RawImage;
            if (raw != null) return raw.texture != null ? "RawImage " + Q(raw.texture.name) + Off(raw) : null;
            var group = c as CanvasGroup;
            if (group != null && (group.alpha < 1f || !group.interactable)) return "CanvasGroup alpha=" + F(group.alpha) + (group.interactable ? "" : " not-interactable");
            var audio = c as AudioSource;
            if (audio != null && audio.clip != null) return "AudioSource " + Q(audio.clip.name) + (audio.isPlaying ? " playing" : "") + Off(audio);
            return null;
        }
    }
}
