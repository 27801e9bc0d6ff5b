using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using Autofac;
using Common;
using Common._3dpControl;
using Inspector.UI;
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
    // type), then enters run mode (IRuntime.Mode = Play, and each IPlayRuntimeContext registered under a key runs). A
    // click on a control shows it in the inspector (and its editor panel, ExampleDesignerEditors.cs). The control's events
    // (its UnityEvent members) print when raised, and so do the actions controls fire (the script host's part).
    public class ExampleDesigner : MonoBehaviour
    {
        private IUIInspector _inspector;

        private IEnumerator Start()
        {
            var keys = Environment.GetCommandLineArgs().SkipWhile(w => !w.EndsWith("ExampleDesigner")).Skip(1).ToArray();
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

            var mounted = keys.Select(key => Mount(key, canvas.transform)).ToArray();
            yield return null;

            var container = DependencyInjection.Container;
            container.Resolve<IRuntime>().Mode = RuntimeMode.Play;
            container.Resolve<Tomato.Events.IEventAggregator>().GetEvent<Common.Events.ActionTriggerFiredEvent>().Subscribe(t => Debug.Log("action " + t.Method));
            for (int i = 0; i < keys.Length; i++)
            {
                object context;
                if (mounted[i] == null || !container.TryResolveKeyed(keys[i], typeof(IPlayRuntimeContext), out context)) continue;
                var play = (IPlayRuntimeContext)context;
                play.Target = mounted[i];
                play.gameObject = mounted[i].gameObject;
                play.Run();
            }
        }

        private IControl Mount(string key, Transform canvas)
        {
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
            control.Name = key;
            object suite;
            if (DependencyInjection.Container.TryResolveKeyed(control.GetType(), typeof(SkinSuiteBase), out suite))
                ((SkinSuiteBase)suite).ApplyNewSkin(go);
            go.AddComponent<ShowInInspector>().Show = () => _inspector.Show(new object[] { control });
            Debug.Log(key + " mounted: " + control.GetType().FullName);
            PrintEvents(key, control);
            return control;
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
}
