using System;
using System.Collections.Generic;
using System.Linq;
using Autofac;
using Common._3dpControl;
using Common.Serialize;
using Common.Sketchpads;
using JsonMap;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using SimpleJSON;
using UICommon;
using UICommon._3dpControl;
using UnityEngine;

namespace UIEditor
{
    [Register(Singleton = true)]
    public class SerializeCenter : ISerializeCenter
    {
        /// <summary>
        /// Written into every dump. ParseUIControlDump reads it back but never compares it.
        /// </summary>
        private const string Version = "1.0.0";
        private readonly ISerializer _serializer;
        private readonly IStorage _storage;
        private readonly IControlListHandlerManager _controlListHandlerManager;
        /// <summary>The host's scene nodes, whose GUIDs containers record their children by (none without a host).</summary>
        private readonly Common.ISceneManager _sceneManager;
        /// <summary>
        /// One buffer shared by every recursion level. This works because each level finishes its
        /// loop over it before visiting children.
        /// </summary>
        private static readonly List<IControl> TempControls = new List<IControl>();

        /// <summary>
        /// Controls, lists of controls and Unity components go through the custom converters, and
        /// null members are left out.
        /// </summary>
        static private readonly JsonSerializerSettings _jsonSettings = new JsonSerializerSettings
                                                                       {
                                                                           Converters =
                                                                               new JsonConverter[]
                                                                               {
                                                                                   new ControlConverter(),
                                                                                   new ListCreationConverter(),
                                                                                   new UnityComponentConverter()
                                                                               },
                                                                           ContractResolver =
                                                                               new DefaultContractResolver(),
                                                                           NullValueHandling = NullValueHandling.Ignore
                                                                       };


        /// <summary>
        /// container is only null-checked; storage reads and writes the files of Serialize(url) and Deserialize(url).
        /// The handler manager comes from the global container.
        /// </summary>
        public SerializeCenter(ISerializer serializer, IStorage storage, IContainer container)
        {
            if (serializer == null)
                throw new ArgumentNullException("serializer");

            if (storage == null)
                throw new ArgumentNullException("storage");

            if (container == null)
                throw new ArgumentNullException("container");

            _serializer = serializer;
            _storage = storage;
            _controlListHandlerManager = DependencyInjection.Container.Resolve<IControlListHandlerManager>();
            _sceneManager = DependencyInjection.Container.ResolveOptional<Common.ISceneManager>();
        }

        /// <summary>
        /// Every control in the tree runs OnSerialize first. The control is then serialized to a
        /// string and embedded as Info, so the dump is JSON holding JSON text.
        /// </summary>
        public string SerializeControl(IControl control)
        {
            if (control == null)
                throw new ArgumentNullException("control");

            // force3DpControl is true so the root is processed even when it is a 3dp control.
            OnSerializeControl(control.gameObject.transform, true);


            var dump = new UIControlDump
                       {
                           Version = Version,
                           Type = ControlUtility.GetControlType(control),
                           Guid = _sceneManager == null ? null : _sceneManager.GetGuid(control.gameObject),
                           Control = new UIControlData {Info = _serializer.Serialize(control)}
                       };

            return _serializer.Serialize(dump);
        }

        /// <summary>
        /// Saves a sketchpad to url through the storage: a UIDump whose UiData.Sketchpad is the sketchpad's control
        /// dump and whose UiData.Widgets is a JSON array of the dumps of the controls directly under it, in sibling
        /// order, each followed by the dumps of the 3dp controls nested in it (a container's children).
        /// successCallback gets url; an error goes to failedCallback with its message.
        /// </summary>
        public void Serialize(string url, ISketchpad sketchpad, Action<string> successCallback, Action<string> failedCallback)
        {
            try
            {
                var root = (IControl)sketchpad;
                var widgets = new List<string>();
                AddWidgets(sketchpad.Transform, widgets, true);
                var dump = new UIDump {Version = Version};
                dump.UiData.Sketchpad = SerializeControl(root);
                dump.UiData.Widgets = JsonConvert.SerializeObject(widgets);
                _storage.Save(url, _serializer.Serialize(dump));
                successCallback.IfNotNull(_ => _.Invoke(url));
            }
            catch (Exception e)
            {
                failedCallback.IfNotNull(_ => _.Invoke(e.Message));
            }
        }

        private void AddWidgets(Transform parent, List<string> widgets, bool top = false)
        {
            for (int i = 0; i < parent.childCount; i++)
            {
                var child = parent.GetChild(i).gameObject.Get3DpControl<IControl>();
                if (child != null && (top || child.Is3dpControl))
                    widgets.Add(SerializeControl(child));
                AddWidgets(parent.GetChild(i), widgets);
            }
        }

        /// <summary>
        /// Loads what Serialize(url) saved: a new sketchpad (made by the factory of its saved type) with its widgets
        /// made and placed under it, in their order; then each container (the sketchpad, a tab control's pages) takes back the
        /// widgets its Child list names by their saved GUIDs. Null when the storage reads nothing.
        /// </summary>
        public ISketchpad Deserialize(string url)
        {
            var text = _storage.Read(url);
            if (string.IsNullOrEmpty(text))
                return null;
            var root = JSON.Parse(text);
            var sketchpad = (ISketchpad)DeserializeControl(root["UiData"]["Sketchpad"].Value, null);
            var widgets = JSON.Parse(root["UiData"]["Widgets"].Value);
            var nodes = new Dictionary<string, GameObject>();
            foreach (var widget in widgets.Children)
            {
                var control = DeserializeControl(widget.Value, null);
                control.gameObject.transform.SetParent(sketchpad.Transform, false);
                nodes[JSON.Parse(widget.Value)["Guid"].Value] = control.gameObject;
            }
            foreach (var container in sketchpad.Transform.GetComponentsInChildren<ContainerControl.ContainerControl>(true))
                foreach (var child in container.Child.Where(c => c.Guid != null && nodes.ContainsKey(c.Guid)))
                    nodes[child.Guid].transform.SetParent(container.transform, false);
            return sketchpad;
        }

        /// <summary>
        /// A child holding any 3dp control is skipped together with its whole subtree. Children
        /// without controls are still descended into.
        /// </summary>
        static private void OnSerializeControl(Transform child, bool force3DpControl = false)
        {
            TempControls.Clear();
            child.GetComponents(TempControls);
            if (TempControls.Count != 0)
            {
                if (!force3DpControl && TempControls.Any(control => control.Is3dpControl))
                    return;

                foreach (IControl control in TempControls)
                    control.OnSerialize();
            }

            OnSerializeControlChild(child);
        }

        static private void OnSerializeControlChild(Transform root)
        {
            for (int i = 0; i < root.childCount; i++)
            {
                var child = root.GetChild(i);
                OnSerializeControl(child);
            }
        }

        /// <summary>
        /// Creates the control from the dump's type name, dressed with its skin as a new one is (so its image sources are
        /// there for a map to fill), and marks it as 3dp before populating it.
        /// </summary>
        public IControl DeserializeControl(string text, Action<IControl> callback)
        {
            UIControlDump dump = ParseUIControlDump(text);
            var control = (Common._3dpControl.Control)Common._3dpControl.Control.CreateWithSkin(dump.Type);
            control.Is3dpControl = true;
            DeserializeControl(control, dump, callback);
            return control;
        }

        public IControl DeserializeControl(Common._3dpControl.Control control, string text, Action<IControl> callback)
        {
            control.Is3dpControl = true;
            UIControlDump dump = ParseUIControlDump(text);
            return DeserializeControl(control, dump, callback);
        }

        /// <summary>
        /// Info is read back as a plain string, matching how SerializeControl embeds it.
        /// </summary>
        private UIControlDump ParseUIControlDump(string json)
        {
            var root = JSON.Parse(json);

            var dump = new UIControlDump();
            dump.Version = root["Version"].Value;
            dump.Type = root["Type"].Value;
            dump.Control.Info = root["Control"]["Info"].Value;
            return dump;
        }


        /// <summary>
        /// Empty Info means there is no saved data, so the skin suite keyed to the control's type,
        /// if one exists, applies defaults instead.
        /// </summary>
        private void Deserialize(Common._3dpControl.Control control, string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                // The handler stack must start empty. If it is not empty after populating, the
                // parse is treated as failed and this throws.
                _controlListHandlerManager.Clear();
                PopulateObject(control, value);

                if (_controlListHandlerManager.Count != 0)
                    throw new Exception("控件完成反序列化后, manager的栈应该为空,才是正确的, 请检查是否有出现控件解析的时候出现异常的情况");

            }
            else
            {
                object suiteObj;
                DependencyInjection.Container.TryResolveKeyed(control.GetType(), typeof (SkinSuiteBase), out suiteObj);
                (suiteObj as SkinSuiteBase).IfNotNull(_ => _.UpdateData(control.gameObject, true));
            }
            // Runs in both branches, after the data or the defaults are in place.
            control.OnDeserialized();
        }

        private IControl DeserializeControl(Common._3dpControl.Control control, UIControlDump dump, Action<IControl> callback)
        {
            Deserialize(control, dump.Control.Info);
            callback.IfNotNull(_ => _.Invoke(control));
            return control;
        }

        /// <summary>
        /// A keyed IMap for the exact runtime type takes precedence over Json.NET. Base types are
        /// not looked up.
        /// </summary>
        private void PopulateObject(Common._3dpControl.Control control, string value)
        {
            Type controlType = control.GetType();
            if (DependencyInjection.Container.IsRegisteredWithKey<IMap>(controlType))
            {
                var map = DependencyInjection.Container.ResolveKeyed<IMap>(controlType);
                var root = JSONNode.Parse(value);
                map.PopulateObject(control, root);
            }
            else
            {
                JsonConvert.PopulateObject(value, control, _jsonSettings);
            }
        }
    }

}
