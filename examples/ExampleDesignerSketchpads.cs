using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autofac;
using Common;
using Common._3dpControl;
using Common.Sketchpads;
using GUISceneManager;
using UIEditor;
using UIEditor.Control.Layer;
using UIEditor.QuanonexResourceFactory;
using UnityEngine;

namespace Examples
{
    /// <summary>
    /// The designer shell's sketchpad part (140), driven by ExampleDesigner's words:
    ///   sketchpad:NAME[:WxH]  a sketchpad made through 140's SketchpadManager in a 073 scene of its own, on a canvas (a
    ///                         CanvasControl) on the scene's root, as in the designer's scene (GUI/GUIRoot/Canvas/NAME);
    ///                         it becomes active and the controls named after it are mounted into it
    ///                         (GUI/GUIRoot/Canvas/NAME/KEY), each given a new layer (LayerManager)
    ///   switch:NAME           the sketchpad made active (its controls are mounted into it from then on)
    ///   remove:NAME           the sketchpad destroyed (removed from the manager, its scene deleted)
    ///   save:PATH             the active sketchpad saved by SerializeCenter to PATH.json, and through a ZipStorage into
    ///                         PATH.ui (a zip of the folder PATH, holding ui.dat)
    ///   load:FILE             a saved sketchpad (FILE.json, or a FILE.ui zip) loaded into a new sketchpad on the canvas
    ///                         of a new scene, named after the file (PATH.json, PATH.ui)
    ///   file:PATH             the file turned into its control by the IQuanonexResourceFactory for its extension, placed
    ///                         in the active sketchpad (a .ui scene file becomes its scene, left where 073 puts it)
    ///   layer:NAME:OP         the control's layer moved (OP up, down, top, bottom); the sibling order is printed
    /// The sketchpad manager's events print as "sketchpad EVENT NAME"; a click on a control in a sketchpad selects it
    /// (its sketchpad made active, "selected NAME in SKETCHPAD").
    /// </summary>
    internal static class DesignerSketchpads
    {
        private static readonly string[] Words = { "sketchpad:", "switch:", "remove:", "save:", "load:", "file:", "layer:" };
        private static readonly Dictionary<string, ISketchpad> Pads = new Dictionary<string, ISketchpad>();
        private static bool _listening;

        /// <summary>The sketchpad controls are mounted into (null: the Canvas itself).</summary>
        internal static ISketchpad Current { get; private set; }

        internal static bool IsWord(string word)
        {
            return Words.Any(word.StartsWith);
        }

        private static ISketchpadManager Manager
        {
            get { return DependencyInjection.Container.Resolve<ISketchpadManager>(); }
        }

        /// <summary>Before the first frame: sketchpad and switch words choose where the controls go.</summary>
        internal static void Prepare(string word)
        {
            var args = word.Split(':');
            if (args[0] == "sketchpad") Create(args[1], args.Length > 2 ? args[2] : "800x600");
            else if (args[0] == "switch") Current = Pads[args[1]];
        }

        /// <summary>After the first frame, in order with the calls: the sketchpad jobs.</summary>
        internal static void Run(string word, Dictionary<string, IControl> controls)
        {
            var command = word.Substring(0, word.IndexOf(':'));
            var arg = word.Substring(word.IndexOf(':') + 1);
            var container = DependencyInjection.Container;
            switch (command)
            {
                case "switch":
                    Manager.SetActive(Pads[arg]);
                    break;
                case "remove":
                    Pads[arg].Destroy();
                    Pads.Remove(arg);
                    break;
                case "save":
                    Save(arg);
                    break;
                case "load":
                    Load(arg);
                    break;
                case "file":
                    container.Resolve<IEnumerable<IQuanonexResourceFactory>>().First(f => f.CanHandle(Path.GetExtension(arg).ToLowerInvariant()))
                        .Handle(Path.GetFullPath(arg), (ok, go) => Placed(arg, ok, go));
                    break;
                case "layer":
                    var name = arg.Remove(arg.LastIndexOf(':'));
                    var op = arg.Substring(arg.LastIndexOf(':') + 1);
                    var layers = container.Resolve<ILayerManager>();
                    var control = controls[name];
                    if (op == "up") layers.SetToperLevel(control);
                    else if (op == "down") layers.SetLowerLevel(control);
                    else if (op == "top") layers.SetTopestLevel(control);
                    else if (op == "bottom") layers.SetLowestLevel(control);
                    PrintLayers(control.gameObject.transform.parent);
                    break;
            }
        }

        /// <summary>A control mounted while a sketchpad is current goes into it as a 3dp control on a layer of its own.</summary>
        internal static void Place(IControl control)
        {
            if (Current == null) return;
            ((Control)control).Is3dpControl = true;
            control.gameObject.transform.SetParent(Current.Transform, false);
            DependencyInjection.Container.Resolve<ILayerManager>().SetNewControlLayer(control);
        }

        /// <summary>A click on a control in a sketchpad selects it.</summary>
        internal static void Select(IControl control)
        {
            var pad = Manager.Find(control.gameObject);
            if (pad == null || pad == control) return;
            Manager.SetActive(pad);
            Debug.Log("selected " + control.Name + " in " + pad.Transform.name);
        }

        private static void Create(string name, string size)
        {
            if (!_listening)
            {
                _listening = true;
                var manager = Manager;
                manager.NewSketchpadEvent += s => Debug.Log("sketchpad new " + s.Transform.name);
                manager.ActiveSketchpadEvent += s => Debug.Log("sketchpad active " + s.Transform.name);
                manager.DeactiveSketchpadEvent += s => Debug.Log("sketchpad deactive " + s.Transform.name);
                manager.RemoveSketchpadEvent += s => Debug.Log("sketchpad removed " + s.Transform.name);
                container().Resolve<ILayerManager>().GameObjectOrderChangedEvent += (go, index) => Debug.Log("layer " + go.name + " at " + index);
            }
            var wh = size.Split('x').Select(int.Parse).ToArray();
            Manager.Create(name, wh[0], wh[1], NewCanvas(name), pad =>
            {
                Pads[name] = pad;
                Current = pad;
                Manager.SetActive(pad);
            });
        }

        /// <summary>
        /// A scene of its own, made the default one (a new sketchpad is a node of it), with a canvas on its root: the layout
        /// a sketchpad expects, which deletes the scene over its canvas when it is removed.
        /// </summary>
        private static GameObject NewCanvas(string name)
        {
            var scenes = SceneManager.Instance;
            if (scenes.PackageInsts.Count == 0) scenes.CreatePackage();
            scenes.DefaultScene = scenes.CreateScene(true, LoadMode.Default, name);
            var canvas = new GameObject("Canvas", typeof(RectTransform));
            canvas.transform.SetParent(scenes.DefaultScene.Root.RealObject.transform, false);
            canvas.AddComponent<CanvasControl.CanvasControl>();
            return canvas;
        }

        private static IContainer container()
        {
            return DependencyInjection.Container;
        }

        private static void Save(string path)
        {
            path = Path.GetFullPath(path);
            var pad = Manager.ActiveSketchpad ?? Current;
            container().Resolve<ISerializeCenter>().Serialize(path + ".json", pad, url => Debug.Log("saved " + url), e => Debug.LogError("not saved: " + e));
            Directory.CreateDirectory(path);
            ZipCenter(url => Debug.Log("zipped " + url)).Serialize(path, pad, null, e => Debug.LogError("not zipped: " + e));
        }

        private static void Load(string file)
        {
            file = Path.GetFullPath(file);
            var center = file.EndsWith(".ui") ? ZipCenter(null) : container().Resolve<ISerializeCenter>();
            var pad = center.Deserialize(file);
            if (pad == null)
            {
                Debug.LogError("not loaded: " + file);
                return;
            }
            var name = Path.GetFileName(file);
            pad.Transform.gameObject.name = name;
            pad.Transform.SetParent(NewCanvas(name).transform, false);
            Pads[name] = pad;
            Debug.Log("loaded " + file + " into sketchpad " + name + ": " + string.Join(", ",
                Enumerable.Range(0, pad.Transform.childCount).Select(i => pad.Transform.GetChild(i).name)));
        }

        /// <summary>A SerializeCenter whose storage zips: ui.dat in a folder, the folder zipped beside it as FOLDER.ui.</summary>
        private static ISerializeCenter ZipCenter(Action<string> zipped)
        {
            var c = container();
            var storage = new ZipStorage(c.Resolve<IZip>(), c.Resolve<IStorage>(), zipped, e => Debug.LogError("zip storage: " + e));
            return new SerializeCenter(c.Resolve<ISerializer>(), storage, c);
        }

        private static void Placed(string file, bool ok, GameObject go)
        {
            if (!ok || go == null)
            {
                Debug.LogError("file not turned into a control: " + file);
                return;
            }
            var control = go.Get3DpControl<IControl>();
            if (control != null)
            {
                control.Name = Path.GetFileName(file);
                Place(control);
                Debug.Log("file " + file + " -> " + control.GetType().FullName + " " + PathOf(go));
                return;
            }
            Debug.Log("file " + file + " -> scene " + PathOf(go) + ": " + string.Join(", ",
                go.GetComponentsInChildren<Transform>(true).Where(t => t != go.transform).Select(t => t.name)));
        }

        private static string PathOf(GameObject go)
        {
            var names = new List<string>();
            for (var t = go.transform; t != null; t = t.parent) names.Insert(0, t.name);
            return string.Join("/", names);
        }

        private static void PrintLayers(Transform parent)
        {
            Debug.Log("layers of " + parent.name + ": " + string.Join(", ", Enumerable.Range(0, parent.childCount)
                .Select(i => parent.GetChild(i).gameObject.Get3DpControl<IControl>()).Where(c => c != null)
                .Select(c => c.Name + "=" + c.LayerIndex)));
        }
    }
}
