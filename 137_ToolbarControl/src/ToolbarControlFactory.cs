/*
 * Builds toolbar controls and the buttons placed in them. Create makes a GameObject with a faint
 * Image, a click handler, a horizontal layout group and the ToolbarControl component. CreateButton
 * builds a button GameObject, passes it through Mount and then parents it. Mount first mounts the
 * template's UIText child through the text factory and then hands the template to the button
 * factory. The button and text factories are looked up by key in the static container when the
 * constructor runs.
 */
using System;
using Autofac;
using Common;
using ButtonControl;
using Newtonsoft.Json.Linq;
using MeldeLor.UI;
using Tomato.Exceptions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Control = Common._3dpControl.Control;
using Image = UnityEngine.UI.Image;

namespace ToolbarControl
{
    /// <summary>
    /// The key is ToolbarControlInfo.ControlSign, so this factory and its catalog entry share one
    /// key.
    /// </summary>
    [Register(typeof (Common._3dpControl.IControlFactory), Module.ToolbarControlInfo.ControlSign)]
    public class ToolbarControlFactory : Common._3dpControl.IControlFactory
    {
        private readonly Common._3dpControl.IControlFactory _btnFactory;
        private readonly Common._3dpControl.IControlFactory _textFactory;
        private readonly ICreator _creator;
        private readonly IResources _resources;

        public Common._3dpControl.IControl Create()
        {
            var tmp = CreateMenu();

            return tmp;
        }

        public ToolbarControlFactory(ICreator creator, IResources resources)
        {
            _creator = creator;
            _resources = resources;

            // The factories are resolved from the static container rather than injected, so the
            // "ButtonControl" and "TextControl" keys must already be registered when an instance
            // is built.
            var container = DependencyInjection.Container;

            _btnFactory = container.ResolveKeyed<Common._3dpControl.IControlFactory>("ButtonControl");
            _textFactory = container.ResolveKeyed<Common._3dpControl.IControlFactory>("TextControl");
        }

        public Common._3dpControl.IControl Mount(GameObject controlTemplate)
        {
            if (controlTemplate == null)
            {
                throw new ArgumentNullException("controlTemplate");
            }

            // GetComponentInChildren also searches the template itself and returns the first
            // UIText it finds.
            var textControl = controlTemplate.GetComponentInChildren<MeldeLor.UI.TextCtrl.UIText>();
            // The text factory is resolved again here. A null result is reported as
            // NotFoundComponentException.
            var textControlFactory =
                DependencyInjection.Container.ResolveKeyed<Common._3dpControl.IControlFactory>("TextControl");

            if (textControlFactory == null)
            {
                throw new NotFoundComponentException("textControlFactory");
            }

            textControlFactory.Mount(textControl.gameObject);
            // The text child is mounted before the template, and the button factory's result
            // becomes this call's result.
            return _btnFactory.Mount(controlTemplate);
        }

        private ToolbarControl CreateMenu()
        {
            var toolbarControl = new GameObject("ToolbarControl");

            var img = toolbarControl.AddComponent<Image>();
            // Color32 channels run from 0 to 255, so white at alpha 30 is about 12% opaque
            // (30/255).
            img.color = new Color32(255, 255, 255, 30);

            toolbarControl.AddComponent<ToolbarControlClickHandler>();

            AddHoriLayoutGroup(toolbarControl);

            return toolbarControl.AddComponent<ToolbarControl>();
        }

        private void AddHoriLayoutGroup(GameObject go)
        {
            var layout = go.AddComponent<HorizontalLayoutGroup>();
            layout.childAlignment = TextAnchor.MiddleCenter;
            // Children keep their preferred sizes instead of stretching, and they are centred on
            // both axes.
            layout.childForceExpandWidth = false;
            layout.childForceExpandHeight = false;
        }

        public GameObject CreateButton(Transform parent)
        {
            // Each call builds a new ButtonCreator with a fresh Config.
            var btnCreator = new ButtonCreator(_creator, _resources, new Config());
            GameObject go = btnCreator.Create();

            Mount(go);
            // Parenting happens after Mount. SetParent with its default argument keeps the
            // button's world position, not its local one.
            go.transform.SetParent(parent);
            return go;
        }

        private void CreateHorizontal(Transform parent)
        {
            // A null from Control.Create is turned into a NullReferenceException. A Control.Create
            // result that is not a Container fails at the cast instead.
            var contiainer = (Common._3dpControl.Container) Control.Create("Container");

            if (contiainer == null)
                throw new NullReferenceException("创建容器控件失败");

            var go = contiainer
                .gameObject;
            go.name = "hor";
            contiainer.transform.SetParent(parent);
            var layout = contiainer.gameObject.AddComponent<HorizontalLayoutGroup>();
            var size = contiainer.gameObject.AddComponent<ContentSizeFitter>();
            // Only the width is fitted, to the row's minimum, and the height is left as it is.
            size.horizontalFit = ContentSizeFitter.FitMode.MinSize;
            layout.childAlignment = TextAnchor.MiddleCenter;
            layout.childForceExpandWidth = false;
            layout.childForceExpandHeight = false;
        }

        /// <summary>
        /// Mirrors CreateHorizontal: it builds a column named "vert" whose height, not its width,
        /// fits to its minimum.
        /// </summary>
        private void CreateVertical(Transform parent)
        {
            var contiainer = (Common._3dpControl.Container) Control.Create("Container");
            if (contiainer == null)
                throw new NullReferenceException("创建容器控件失败");

            contiainer.gameObject.name = "vert";
            contiainer.transform.SetParent(parent);
            var layout = contiainer.gameObject.AddComponent<VerticalLayoutGroup>();
            var size = contiainer.gameObject.AddComponent<ContentSizeFitter>();
            size.verticalFit = ContentSizeFitter.FitMode.MinSize;
            layout.childAlignment = TextAnchor.MiddleCenter;
            layout.childForceExpandHeight = false;
            layout.childForceExpandWidth = false;
        }
    }
}
