using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Autofac;
using Common;
using Common._3dpControl;
using Inspector.UI;
using NAssetsDatabase.NEditor;
using UICommon._3dpControl;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Examples
{
    // mono out/UnityPlayer.exe --start Examples.ExampleDesigner KEY...
    // Does the designer shell's part: builds a canvas with 079's inspector at its right ("Canvas/Inspector"), makes each
    // control named by its IControlFactory key (Control.Create: the keyed factory mounts it through 139's
    // GameObjectExtension), names it "Canvas/KEY", dresses it with its default skin (the SkinSuiteBase registered for its
    // type), then enters run mode (140's Editor.StartPlay sets IRuntime.Mode to Play, and each IPlayRuntimeContext
    // registered under a key runs); the key F5 goes back to edit mode (Editor.StartEdit; the play contexts exit and each
    // IEditRuntimeContext under a key runs) and to run mode again. A click on a control shows it in the inspector, and
    // the panels of the editors of the nearest control up from the clicked object (ExampleDesignerEditors.cs). The
    // control's events (its UnityEvent members) print when raised, and so do the actions controls fire (the script host's
    // part). "KEY=a,b,c" hands the control its data list: the values go to each settable List<string> member (the
    // shell's list editing).
    // The host's other part, after the first frame and in the order given: PARENT/KEY hands the control mounted for it to
    // the control named PARENT (AddChild, as when a control is dropped on a container); NAME.Method(ARG,...) calls a
    // method of the control named NAME (an argument is a value or a control's name) and prints what it returns. A name
    // already taken gets " (n)" added. "mic=FILE" is the sound reaching the microphone (ExampleDesignerMicrophone.cs).
    public class ExampleDesigner : MonoBehaviour
    {
        private IUIInspector _inspector;
        private readonly Dictionary<string, IControl> _controls = new Dictionary<string, IControl>();
        private readonly List<KeyValuePair<string, IControl>> _keyed = new List<KeyValuePair<string, IControl>>();
        private readonly List<IRuntimeContext> _contexts = new List<IRuntimeContext>();
        private readonly UIEditor.Editor _editor = new UIEditor.Editor();

        private IEnumerator Start()
        {
            var keys = Environment.GetCommandLineArgs().SkipWhile(w => !w.EndsWith("ExampleDesigner")).Skip(1).Where(w => !w.StartsWith("mic=")).ToArray();
            DesignerMicrophone.Feed(Environment.GetCommandLineArgs().Where(w => w.StartsWith("mic=")).Select(w => w.Substring(4)).FirstOrDefault());
            EventSystem.EnsureCurrent();
            var canvas = new GameObject("Canvas");
            canvas.AddComponent<Canvas>();
            canvas.AddComponent<GraphicRaycaster>();

            var inspector = Factory.CreateInspector();
            inspector.transform.SetParent(canvas.transform, false);
            var inspectorRect = (RectTransform)inspector.transform;
            inspectorRect.anchorMin = new Vector2(1, 0);
            inspectorRect.anchorMax = Vector2.one;
            inspectorRect.pivot = new Vector2(1, 0.5f);
            inspectorRect.sizeDelta = new Vector2(350, 0);
            _inspector = inspector.GetComponent<IUIInspector>();

            var words = keys.Where(w => !w.Contains("(") && !DesignerSketchpads.IsWord(w)).ToArray();
            var mounted = new List<IControl>();
            foreach (var word in keys)
                if (DesignerSketchpads.IsWord(word)) DesignerSketchpads.Prepare(word);
                else if (!word.Contains("(")) mounted.Add(Mount(word.Substring(word.LastIndexOf('/') + 1), canvas.transform));
            var order = keys;
            keys = words.Select(w => w.Substring(w.LastIndexOf('/') + 1).Split('=')[0]).ToArray();
            yield return null;
            var next = 0;
            foreach (var word in order)
            {
                if (DesignerSketchpads.IsWord(word)) DesignerSketchpads.Run(word, _controls);
                else if (word.Contains("(")) Call(word);
                else if (mounted[next++] != null && word.Contains("/"))
                    Debug.Log(word + ": " + _controls[word.Remove(word.LastIndexOf('/'))].AddChild(mounted[next - 1]));
            }

            DependencyInjection.Container.Resolve<Tomato.Events.IEventAggregator>().GetEvent<Common.Events.ActionTriggerFiredEvent>().Subscribe(t => Debug.Log("action " + t.Method));
            for (int i = 0; i < keys.Length; i++)
                if (mounted[i] != null) _keyed.Add(new KeyValuePair<string, IControl>(keys[i], mounted[i]));
            SwitchMode(RuntimeMode.Play);
        }

        /// <summary>F5 switches between run and edit mode, as the shell's play button does.</summary>
        private void Update()
        {
            if (_keyed.Count > 0 && Input.GetKeyDown(KeyCode.F5))
                SwitchMode(DependencyInjection.Container.Resolve<IRuntime>().Mode == RuntimeMode.Play ? RuntimeMode.Edit : RuntimeMode.Play);
        }

        /// <summary>
        /// The host's part of a mode switch: 140's editor sets the mode, the contexts of the mode left exit and each
        /// control's context of the new mode (IPlayRuntimeContext or IEditRuntimeContext under its key) runs.
        /// </summary>
        private void SwitchMode(RuntimeMode mode)
        {
            if (mode == RuntimeMode.Play) _editor.StartPlay(Debug.LogError);
            else _editor.StartEdit();
            foreach (var context in _contexts) context.Exit();
            _contexts.Clear();
            var container = DependencyInjection.Container;
            foreach (var control in _keyed)
            {
                object context;
                if (!container.TryResolveKeyed(control.Key, mode == RuntimeMode.Play ? typeof(IPlayRuntimeContext) : typeof(IEditRuntimeContext), out context)) continue;
                var run = (IRuntimeContext)context;
                run.Target = control.Value;
                run.gameObject = control.Value.gameObject;
                run.Run();
                _contexts.Add(run);
            }
            Debug.Log((mode == RuntimeMode.Play ? "run" : "edit") + " mode: " + _contexts.Count + " context(s) run");
        }

        private IControl Mount(string key, Transform canvas)
        {
            var data = key.Contains('=') ? key.Substring(key.IndexOf('=') + 1).Split(',') : null;
            key = key.Split('=')[0];
            IControl control;
            try
            {
                control = Control.Create(key);
            }
            catch (Exception e)
            {
                Debug.LogError("cannot mount " + key + ": " + e.Message);
                return null;
            }
            var go = control.gameObject;
            go.transform.SetParent(canvas, false);
            DesignerSketchpads.Place(control);
            var name = key;
            for (var n = 1; _controls.ContainsKey(name); n++) name = key + " (" + n + ")";
            control.Name = name;
            _controls[name] = control;
            ((DesignerSceneManager)DependencyInjection.Container.Resolve<ISceneManager>()).Add(go);
            object suite;
            if (DependencyInjection.Container.TryResolveKeyed(control.GetType(), typeof(SkinSuiteBase), out suite))
                ((SkinSuiteBase)suite).ApplyNewSkin(go);
            go.AddComponent<ShowInInspector>().Show = () =>
            {
                Show(control);
                DesignerSketchpads.Select(control);
            };
            Debug.Log(key + " mounted: " + control.GetType().FullName);
            if (data != null)
                foreach (var list in control.GetType().GetProperties().Where(p => p.PropertyType == typeof(List<string>) && p.CanWrite && p.GetSetMethod() != null))
                {
                    list.SetValue(control, new List<string>(data), null);
                    Debug.Log(name + "." + list.Name + " = " + string.Join(",", data));
                }
            PrintEvents(name, control);
            return control;
        }

        /// <summary>NAME.Method(ARG,...): the first method of that name and argument count, arguments converted to its parameters.</summary>
        private void Call(string call)
        {
            var open = call.IndexOf('(');
            var dot = call.LastIndexOf('.', open);
            var control = _controls[call.Remove(dot)];
            var name = call.Substring(dot + 1, open - dot - 1);
            var args = call.Substring(open + 1, call.LastIndexOf(')') - open - 1).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            var method = control.GetType().GetMethods().First(m => m.Name == name && m.GetParameters().Length == args.Length);
            var values = method.GetParameters().Select((p, i) => _controls.ContainsKey(args[i]) ? _controls[args[i]]
                : p.ParameterType.IsEnum ? Enum.Parse(p.ParameterType, args[i])
                : Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
            var result = method.Invoke(control, values);
            Debug.Log(call + (method.ReturnType == typeof(void) ? "" : " = " + result));
        }

        private void Show(IControl control)
        {
            _inspector.Show(new object[] { control });
        }

        /// <summary>Listens to each public UnityEvent member (none or one argument) of the control, as a host would.</summary>
        private static void PrintEvents(string key, IControl control)
        {
            foreach (var member in control.GetType().GetMembers(BindingFlags.Public | BindingFlags.Instance))
            {
                var field = member as FieldInfo;
                var property = member as PropertyInfo;
                var type = field != null ? field.FieldType : property != null && property.GetIndexParameters().Length == 0 ? property.PropertyType : null;
                if (type == null || !typeof(UnityEventBase).IsAssignableFrom(type)) continue;
                var e = field != null ? field.GetValue(control) : property.GetValue(control, null);
                var name = key + "." + member.Name;
                if (e is UnityEvent) ((UnityEvent)e).AddListener(() => Debug.Log(name + "()"));
                for (var t = e == null ? null : e.GetType(); t != null; t = t.BaseType)
                    if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(UnityEvent<>))
                        typeof(ExampleDesigner).GetMethod("Print", BindingFlags.NonPublic | BindingFlags.Static).MakeGenericMethod(t.GetGenericArguments()).Invoke(null, new[] { e, name });
            }
            // The observers (Action<T> fields named *Observer) of the widgets on the control's object, e.g. 052's scroll value.
            foreach (var widget in control.gameObject.GetComponents<MonoBehaviour>().Where(c => !(c is Control)))
                foreach (var field in widget.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                    if (field.Name.EndsWith("Observer") && field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(Action<>))
                        typeof(ExampleDesigner).GetMethod("Observe", BindingFlags.NonPublic | BindingFlags.Static).MakeGenericMethod(field.FieldType.GetGenericArguments()).Invoke(null, new object[] { widget, field, key + "." + field.Name });
        }

        private static void Observe<T>(object widget, FieldInfo field, string name)
        {
            field.SetValue(widget, (Action<T>)field.GetValue(widget) + (value => Debug.Log(name + "(" + value + ")")));
        }

        private static void Print<T>(UnityEvent<T> e, string name)
        {
            e.AddListener(value => Debug.Log(name + "(" + value + ")"));
        }

        private class ShowInInspector : MonoBehaviour, IPointerClickHandler
        {
            public Action Show;

            public void OnPointerClick(PointerEventData eventData)
            {
                Show();
                DesignerEditors.Show(eventData.pointerCurrentRaycast.gameObject ?? gameObject);
            }
        }
    }

    /// <summary>The shell's run/edit switch that controls listen to.</summary>
    [Register(Singleton = true)]
    internal class DesignerRuntime : IRuntime
    {
        private RuntimeMode _mode;

        public event Action<RuntimeMode> RuntimeContextChangedEvent;

        public RuntimeMode Mode
        {
            get { return _mode; }
            set
            {
                if (_mode == value) return;
                _mode = value;
                RuntimeContextChangedEvent?.Invoke(value);
            }
        }
    }

    /// <summary>The shell's editor lookup: the IEditor class that names the component's type in its [ControlEditor].</summary>
    [Register(ServiceType = typeof(IEditorManager), Singleton = true)]
    internal class DesignerEditorManager : IEditorManager
    {
        public Common.IEditor GetEditor(Type component)
        {
            foreach (var type in AppDomain.CurrentDomain.GetAssemblies().SelectMany(DependencyInjection.LoadableTypes))
            {
                var of = (ControlEditorAttribute)Attribute.GetCustomAttribute(type, typeof(ControlEditorAttribute));
                if (of == null || of.ControlType != component) continue;
                foreach (RegisterAttribute r in type.GetCustomAttributes(typeof(RegisterAttribute), false))
                    if (r.ServiceType == typeof(Common.IEditor))
                        return r.Key == null ? DependencyInjection.Container.Resolve<Common.IEditor>() : DependencyInjection.Container.ResolveKeyed<Common.IEditor>(r.Key);
            }
            return null;
        }
    }
}
