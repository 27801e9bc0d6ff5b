/*
 * Builds and wires context menu controls. Helper creators produce the raw GameObject templates,
 * and keyed button, text and image factories mount controls onto named children before the
 * menu-specific component is added last. Create makes a whole menu object and hands it to Mount,
 * so new and existing objects are wired the same way. Item and splitline builders follow the same
 * pattern under a given parent. CreateSubContextMenuStrip builds a second-level container, hangs
 * it under an item and offsets it beside that item.
 */
using Autofac;
using MeldeLor.UI;
using MeldeLor.UI.Creator.Creator;
using System;
using Common._3dpControl;
using Common;
using UnityEngine;

namespace ContextMenuStrip
{
    /// <summary>
    /// The registration key is the same string as ContextMenuStripInfo.ControlType.
    /// </summary>
    [RegisterAttribute(typeof(IControlFactory), "ContextMenuStrip")]
    internal class ContextMenuStripFactory : IControlFactory
    {
        private readonly ICreator _creator;
        private readonly IResources _resources;
        //生成菜单条目的生成器
        private readonly ContextMenuItemCreator _itemCreator;
        //生成上下文菜单的生成器
        private readonly ContextMenuStripCreator _menuCreator;
        //上下文菜单的容器生成器
        private readonly ContextMenuContainerCreator _containerCreator;
        //按钮工厂
        private readonly IControlFactory _btnFactory;
        //文本工厂
        private readonly IControlFactory _textFactory;
        //图片工厂
        private readonly IControlFactory _imageFactory;

        public ContextMenuStripFactory(ICreator creator, IResources resources)
        {
            _creator = creator;
            _resources = resources;
            // All three creators share this one Config instance.
            IConfig config = new Config();
            _itemCreator = new ContextMenuItemCreator(creator, resources, config);
            _menuCreator = new ContextMenuStripCreator(_creator, _resources, config);
            _containerCreator = new ContextMenuContainerCreator(creator, resources, config);
            //由子控件工厂创建内置控件
            //Autofac
            var container = DependencyInjection.Container;
            // Child factories are resolved by key from the static container; Autofac throws here
            // at construction if any of the three keys is not registered.
            _btnFactory = container.ResolveKeyed<IControlFactory>("ButtonControl");
            _textFactory = container.ResolveKeyed<IControlFactory>("TextControl");
            _imageFactory = container.ResolveKeyed<IControlFactory>("ImageControl");
        }

        #region IControlFactory

        public IControl Create()
        {
            // Routing through Mount means a created menu gets exactly the same child wiring as an
            // object mounted directly.
            return Mount(_menuCreator.Create());
        }

        #endregion
        #region ContextMenuStrip

        //挂接松散转预设体
        public IControl Mount(GameObject obj)
        {
            // Mount expects children at Container/Border and Container/Context; Transform.Find
            // returns null for a missing path, and reading gameObject from it then throws.
            if (obj == null)
                throw new ArgumentNullException("obj");
            // Unity's object truth test skips the flag when the mounted control is not a Control
            // or is destroyed.
            Control Border = _imageFactory.Mount(obj.transform.Find("Container/Border").gameObject) as Control;
            if (Border)
                Border.IsInternalControl = true;
            _imageFactory.Mount(obj.transform.Find("Container/Context").gameObject);

            // The container behaviour goes on the Container child, while the returned component
            // sits on the root object.
            obj.transform.Find("Container").gameObject.AddComponent<ContextMenuContainer>();

            return obj.AddComponent<ContextMenuStrip>();
        }
        #endregion

        #region ContextMenuItem

        public ContextMenuItemStrip CreateContextItemStrip(Transform parent)
        {
            // The item template must contain Button, Button/TextControl, TextControl, Icon and
            // IconSub children, or the Find calls below throw.
            GameObject container = _itemCreator.CreateItemTemplate(parent);
            _btnFactory.Mount(container.transform.Find("Button").gameObject);
            _textFactory.Mount(container.transform.Find("Button/TextControl").gameObject);
            // ButtonTextColor is added only after the button and its label have their controls.
            container.transform.Find("Button").gameObject.AddComponent<TextControl.ButtonTextColor>();

            _textFactory.Mount(container.transform.Find("TextControl").gameObject);
            _imageFactory.Mount(container.transform.Find("Icon").gameObject);
            _imageFactory.Mount(container.transform.Find("IconSub").gameObject);

            // The item behaviour is added after every child is mounted.
            var menuStripItem = container.AddComponent<ContextMenuItemStrip>();

            return menuStripItem;
        }

        public ContextMenuSplitlineStrip CreateLineStripItem(Transform parent)
        {
            GameObject container = _itemCreator.CreateSplitlineTemplate(parent);

            _imageFactory.Mount(container.transform.Find("Splitline").gameObject);

            return container.AddComponent<ContextMenuSplitlineStrip>();
        }
        #endregion

        public SubContextMenuContainer CreateSubContextMenuStrip(ContextMenuItemStrip itemStrip)
        {
            if (itemStrip == null)
                throw new ArgumentNullException("itemStrip");
            // The sub container is created loose and reparented under the item further down.
            GameObject container = _containerCreator.CreateSubContainer();

            Control Border = _imageFactory.Mount(container.transform.Find("Border").gameObject) as Control;
            if (Border)
                Border.IsInternalControl = true;
            _imageFactory.Mount(container.transform.Find("Context").gameObject);


            SubContextMenuContainer menuContainer = container.AddComponent<SubContextMenuContainer>();
            // The ItemUpLevel setter also stores this container's GameObject as the item's
            // SubMenuStrip.
            menuContainer.ItemUpLevel = itemStrip;

            // Scale and rotation are reset after reparenting so the item's transform does not
            // distort the submenu.
            container.transform.SetParent(menuContainer.ItemUpLevel.transform);
            container.transform.localScale = UnityEngine.Vector3.one;
            container.transform.localRotation = UnityEngine.Quaternion.identity;

            RectTransform recs = container.GetComponent<RectTransform>();
            RectTransform itemRecs = menuContainer.ItemUpLevel.GetComponent<RectTransform>();

            // A top-left pivot makes localPosition place the submenu's top-left corner.
            recs.pivot = new Vector2(0.0f, 1.0f);
            // The nearest ContextMenuContainer above the item supplies the border width; if there
            // is none, this line throws.
            float borderWidth = itemStrip.GetComponentInParent<ContextMenuContainer>().BorderWidth;
            // Example: item 200×30 with border 2 gives (102, 15, 0). With a centred item pivot,
            // that puts the submenu's top-left at the item's top-right, pushed right by the
            // border.
            container.transform.localPosition = new Vector3(itemRecs.rect.width * 0.5f + borderWidth, itemRecs.rect.height * 0.5f, 0.0f);
            return menuContainer;
        }
    }
}
