/*
 * Records which direct child controls a container holds, as scene GUIDs, when it is serialized,
 * and later reattaches the scene nodes those GUIDs resolve to. On Awake each container resolves
 * the scene manager and registers itself with the singleton ContainerLinkChildren. That registry's
 * Link calls LinkChild on every registered container. LinkChild reparents each node it finds, has
 * its Control components restore their layout, notifies the scene manager and then empties Child.
 * Child is filled by OnSerialize or through its public setter, and LinkChild only has work to do
 * when Child is non-empty.
 */
using Autofac;
using Common;
using Common._3dpControl;
using System;
using System.Collections.Generic;
using UICommon._3dpControl;
using UnityEngine;
using UnityEngine.Assertions;

namespace ContainerControl
{
    public class ContainerControl : Control
    {
        /// <summary>
        /// Assigned in OnAwake; CollectChildInfo and LinkChild both call through it, so they depend
        /// on OnAwake having run first.
        /// </summary>
        protected ISceneManager _sceneManager;

        protected override void OnAwake()
        {
            base.OnAwake();

            _sceneManager = DependencyInjection.Container.Resolve<ISceneManager>();

            var containerLinkChildren=DependencyInjection.Container.Resolve<IContainerLinkChildren>();

            // Registration lets the shared registry attach children in one pass later, rather than
            // each container doing it during Awake.
            containerLinkChildren.Add(this);
        }

        public override void OnSerialize()
        {
            base.OnSerialize();

            // Child is rebuilt from scratch after the base serialization on every call.
            CollectChildInfo();
        }

        private void CollectChildInfo()
        {
            // 收集容器内的子控件信息保证序列化
            Child.Clear();

            // 遍历容器的所有子节点
            for (int i = 0; i < transform.childCount; i++)
            {
                // Only direct children are scanned. For example, with three children where one has
                // no Control and one has an empty GUID, Child ends with one entry.
                var child = transform.GetChild(i);

                var control = child.GetComponent<Control>();
                if (control == null)//当前过滤的不是识别的控件
                    continue;

                var guid = _sceneManager.GetGuid(child.gameObject);
                if (string.IsNullOrEmpty(guid))
                    continue;//不记录没有guid的记录

                // Each entry gets its own newly constructed layout object.
                var layouter = new MeldeLor.UI.ControlLayout();

                Child.Add(new ContainerChildInfo(guid, layouter));
            }
        }

        /// <summary>
        /// Filled by CollectChildInfo, and read and then emptied by LinkChild.
        /// </summary>
        public List<ContainerChildInfo> Child { get; set; } = new List<ContainerChildInfo>();

        /// <summary>
        /// One recorded child: its scene GUID and a layout object.
        /// </summary>
        public class ContainerChildInfo
        {
            public string Guid;
            public MeldeLor.UI.ControlLayout Layout;

            public ContainerChildInfo(string guid, MeldeLor.UI.ControlLayout layout)
            {
                Guid = guid;
                Layout = layout;
            }
        }

        /// <summary>
        /// 将容器的Guid绑定的真实GameObject挂接到容器中
        /// </summary>
        public void LinkChild()
        {
            // One list is reused for every node and cleared before each lookup.
            var controls = new List<Control>();

            for (int i = 0; i < Child.Count; i++)
            {
                var child = Child[i];

                var guid = child.Guid;

                // The lookup is scoped to this container's GameObject. GUIDs that resolve to
                // nothing are skipped but still dropped by the final Clear.
                var obj = _sceneManager.FindSceneNode(gameObject, guid);
                if (obj == null)
                    continue;
                // The node is reparented before its controls restore their layout, so that layout
                // is applied under the new parent.
                obj.transform.SetParent(transform);
                // 查找所有的子控件
                controls.Clear();
                obj.GetComponents(controls);
                foreach (var control in controls)
                    control.DeserializedLayout();

                _sceneManager.HierarchyChanged(transform.gameObject, obj.gameObject);
            }

            // After this, a second LinkChild call does nothing until Child is filled again.
            Child.Clear();
        }


        /// <summary>
        /// ContainerFactory.Mount sets this to the ImageControl on the same GameObject, and
        /// ContainerSkinSuite reads it.
        /// </summary>
        public ImageControl.ImageControl UnityImage { get; set; }
    }

    /// <summary>
    /// 容器连接子控件
    /// 带有bug，即容器嵌套场景，当容器打开时，它所包含的子容器都会被解析，这是不可接受的。
    /// 新增一个子容器连接服务，监听Awake事件，将所有的容器记录，等到场景加载后开始挂接。（注意释放）
    /// </summary>
    [Register(Singleton = true)]
    public class ContainerLinkChildren : IContainerLinkChildren
    {
        /// <summary>
        /// Duplicates are not filtered. A container added twice is linked twice, but the second
        /// pass finds Child already empty and so has no effect.
        /// </summary>
        protected List<ContainerControl> _containerList=new List<ContainerControl>();

        public void Add(ContainerControl control)
        {
            _containerList.Add(control);
        }

        public void Clear()
        {
            _containerList.Clear();
        }

        public void Link()
        {
            foreach(var control in _containerList)
            {
                // Link leaves the list intact; Clear is the only way entries are removed.
                control.LinkChild();
            }
        }


    }

    public interface IContainerLinkChildren
    {
        void Add(ContainerControl control);

        void Clear();

        void Link();
    }
}
