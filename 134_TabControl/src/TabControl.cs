/*
 * Wraps a MeldeLor.UI.TabControl component as an editor control and forwards its settings as
 * inspector properties. It keeps two lists that run parallel to the pages: one mounted toggle per
 * option and one mounted container per page. Page additions and removals on the underlying
 * component reach OnTabPageNumberIncreased and OnTabPageNumberDecreased through listeners wired in
 * OnAwake, and those handlers are the only code here that grows or shrinks the lists. Children
 * added to the control, and the mount point it reports, both go to the container of the currently
 * selected page. During deserialization, OnListNestedControlDeserialize adds pages until the lists
 * reach the stored length and then returns the existing lists to be filled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Common._3dpControl;
using ContainerControl;
using Newtonsoft.Json.Linq;
using MeldeLor.UI;
using UICommon;
using UICommon.Editor;
using UICommon.Inspector;
using UnityEngine;
using UnityEngine.Events;
using UnityImage;
using UnityToggle;
using UnityButton;
using Autofac;
using JsonIgnore = Newtonsoft.Json.JsonIgnoreAttribute;

namespace TabControl
{
    [Register(typeof(IControl), "TabControl")]
    public class TabControl : Common._3dpControl.Control, IListNestedControlDeserialize
    {
        #region properties
        /// <summary>
        /// Re-raised from UiTabcontrol's own OnValueChanged through OnTabControlValueChanged, which
        /// passes the new index on to listeners here.
        /// </summary>
        [JsonIgnore]
        public TabPageControlEvent OnValueChanged { get; set; } = new TabPageControlEvent();
        public float Step
        {
            get => this.UiTabcontrol.Step;
            set => this.UiTabcontrol.Step = value;
        }

        [InspectorLabel("方向")]
        public Direction Direction
        {
            get => this.UiTabcontrol.Direction;
            set => this.UiTabcontrol.Direction = value;
        }

        [InspectorLabel("选项类型")]
        [Inspector.UI.HideIn_Inspector]
        public OptionSizeType OptionSizeType
        {
            get => this.UiTabcontrol.OptionSizeType;
            set => this.UiTabcontrol.OptionSizeType = value;
        }

        [InspectorLabel("选项尺寸")]
        [Inspector.UI.HideIn_Inspector]
        public Vector2 OptionSize
        {
            get => this.UiTabcontrol.OptionSize;
            set
            {
                // The value is dropped without a warning unless OptionSizeType is Custom, so when
                // settings are restored OptionSizeType has to be assigned before this property.
                if (this.OptionSizeType == OptionSizeType.Custom)
                {
                    this.UiTabcontrol.OptionSize = value;
                }
            }
        }

        [InspectorLabel("水平位置")]
        public HorizontalPosition HorizontalPosition
        {
            get => this.UiTabcontrol.HorizontalPosition;
            set
            {
                // Ignored unless Direction is already Horizontal, so Direction must be set first
                // for a stored value to take effect.
                if (this.Direction == Direction.Horizontal)
                {
                    this.UiTabcontrol.HorizontalPosition = value;
                }
            }
        }

        [InspectorLabel("垂直位置")]
        public VerticalPosition VerticalPosition
        {
            get => this.UiTabcontrol.VerticalPosition;
            set
            {
                // Same rule for the vertical case: it is ignored unless Direction is already
                // Vertical.
                if (this.Direction == Direction.Vertical)
                {
                    this.UiTabcontrol.VerticalPosition = value;
                }
            }
        }

        [InspectorLabel("当前选中项")]
        public int CurrentSelectedIndex
        {
            get => this.UiTabcontrol.CurrentSelectedIndex;
            set
            {
                // The accepted range is 0 to TabPageCount - 1. With 3 pages, for example, a value
                // of 3 or -1 sends the warning with "0~2" and leaves the selection unchanged.
                if (value < 0 || value >= this.UiTabcontrol.TabPageCount)
                {
                    NotifyMessage.SendWarning($"当前选中项需要在0~{this.UiTabcontrol.TabPageCount - 1}范围内");
                    return;
                }
                this.UiTabcontrol.CurrentSelectedIndex = value;
            }
        }

        [InspectorLabel("选项间距")]
        public float OptionSpacing
        {
            get => this.UiTabcontrol.OptionSpacing;
            set
            {
                // Only negative values are rejected, so 0 is accepted.
                if (value < 0)
                {
                    NotifyMessage.SendWarning("选项间距需要大于0");
                    return;
                }
                this.UiTabcontrol.OptionSpacing = value;
            }
        }

        [InspectorLabel("自动调整控件尺寸")]
        [Inspector.UI.HideIn_Inspector]
        public bool AutoExpandTabcontrolSize
        {
            get => this.UiTabcontrol.AutoExpandTabcontrolSize;
            set => this.UiTabcontrol.AutoExpandTabcontrolSize = value;
        }

        /// <summary>
        /// OptionList and ContainerList hold one entry per page in page order, and index i in each
        /// belongs to the same page. GetActiviteContainer and the deserializer both depend on this.
        /// </summary>
        public List<UnityToggle.UnityToggle> OptionList = new List<UnityToggle.UnityToggle>();
        public List<ContainerControl.ContainerControl> ContainerList = new List<ContainerControl.ContainerControl>();
        public UnityImage.UnityImage OptionBackground;
        public UnityButton.UnityButton PreviousIndexBtn;
        public UnityButton.UnityButton NextIndexBtn;
        /// <summary>
        /// Assigned in OnAwake, and every forwarding property above reads through it, so none of
        /// them can be used before OnAwake has run.
        /// </summary>
        [JsonIgnore]
        public MeldeLor.UI.TabControl UiTabcontrol;
        #endregion

        #region OnAwake/OnStart
        protected override void OnAwake()
        {
            base.OnAwake();
            this.UiTabcontrol = this.gameObject.GetComponent<MeldeLor.UI.TabControl>();
            // The listeners are subscribed before the default AddTabPage call so that the first
            // page also gets a toggle and a container. That single page keeps ContainerList from
            // being empty and is what the count-of-one checks in deserialization look for.
            this.UiTabcontrol.OnTabPageAdded.AddListener(this.OnTabPageNumberIncreased);
            this.UiTabcontrol.OnTabPageWillRemove.AddListener(this.OnTabPageNumberDecreased);
            this.UiTabcontrol.OnValueChanged.AddListener(this.OnTabControlValueChanged);
            // 默认创建一个选项卡
            this.UiTabcontrol.AddTabPage();
        }

        protected override void OnStart()
        {
            base.OnStart();
            // These lines dereference OptionBackground and both buttons, which
            // TabControlFactory.Create assigns after adding the component, so those fields must be
            // set before Start runs.
            this.OptionBackground.HideInspectorProperty("FillType");
            this.PreviousIndexBtn.ImageControl.HideInspectorProperty("FillType");
            this.NextIndexBtn.ImageControl.HideInspectorProperty("FillType");
        }
        #endregion

        public override bool AddChild(IControl control)
        {
            // The child lands in the container of whichever page is selected at the moment of the
            // call.
            var container = this.GetActiviteContainer();
            return container.AddChild(control);
        }

        /// <summary>
        /// 添加选项页面
        /// </summary>
        public void AddTabPage()
        {
            this.UiTabcontrol.AddTabPage();
        }

        /// <summary>
        /// 移除当前选项页面
        /// </summary>
        public void RemoveTabPage()
        {
            // At least one page is always kept, so with a single page the call does nothing and
            // GetActiviteContainer still has an entry to return.
            if (this.UiTabcontrol.TabPageCount <= 1)
            {
                // 此控件至少需要一个选项
                return;
            }
            this.UiTabcontrol.RemoveTabPage();
        }

        /// <summary>
        /// 当有选项页面增加
        /// </summary>
        /// <param name="tabPage">增加的选项页面</param>
        private void OnTabPageNumberIncreased(TabPage tabPage)
        {
            // The new page's option object is mounted as a UnityToggle and skinned with
            // TabControlOptionSkinSuite before it joins OptionList.
            var controlFactory = DependencyInjection.Container.ResolveKeyed<IControlFactory>("UnityToggle");
            var toggle = (UnityToggle.UnityToggle) controlFactory.Mount(tabPage.Option.gameObject);
            var skin = new TabControlOptionSkinSuite();
            skin.ApplyNewSkin(toggle.gameObject);
            this.OptionList.Add(toggle);
            toggle.BackgroundImageControl.HideInspectorProperty("FillType");
            toggle.CheckmarkImageControl.HideInspectorProperty("FillType");


            controlFactory = DependencyInjection.Container.ResolveKeyed<IControlFactory>("ContainerControl");
            var container = tabPage.Container;
            // The container is switched on for mounting and skinning, and its earlier active state
            // is restored afterwards so that a hidden page stays hidden.
            bool containerActive = container.activeSelf;
            container.SetActive(true);
            var containerControl = (ContainerControl.ContainerControl) controlFactory.Mount(container);
            var containerSkin = new ContainerControl.ContainerSkinSuite();
            containerSkin.ApplyNewSkin(container.gameObject);
            this.ContainerList.Add(containerControl);
            container.SetActive(containerActive);
        }

        /// <summary>
        /// 当有选项页面被移除
        /// </summary>
        /// <param name="index">选项页面</param>
        private void OnTabPageNumberDecreased(int index)
        {
            // Runs from OnTabPageWillRemove with the page's index, and removing that same index
            // from both lists keeps them aligned.
            this.OptionList.RemoveAt(index);
            this.ContainerList.RemoveAt(index);
        }

        public override GameObject GetMountPoint()
        {
            var container = this.GetActiviteContainer();
            return container.gameObject;
        }

        /// <summary>
        /// 隐藏选项
        /// </summary>
        /// <param name="index"></param>
        public void HideTabPage(int index)
        {
            this.UiTabcontrol.HideTabPage(index);
        }

        /// <summary>
        /// 显示选项
        /// </summary>
        /// <param name="index"></param>
        public void ShowTabPage(int index)
        {
            this.UiTabcontrol.ShowTabPage(index);
        }

        /// <summary>
        /// 获取当前激活的容器
        /// </summary>
        /// <returns> 容器控件组 </returns>
        private ContainerControl.ContainerControl GetActiviteContainer()
        {
            // The List indexer throws ArgumentOutOfRangeException if the selected index lies past
            // the end of ContainerList, and a null entry raises NotSupportedException.
            var container = this.ContainerList[this.CurrentSelectedIndex];
            if (container == null)
            {
                throw new NotSupportedException("容器列表无法找到当前索引值下的的容器对象");
            }
            return container;
        }

        private void OnTabControlValueChanged(int index) => this.OnValueChanged?.Invoke(index);

        public override void OnSerialize()
        {
            // Before base serialization, each container in ContainerList is moved under the
            // component's "Containers" child, so all page containers sit under that one node
            // wherever they were before.
            var containers = this.UiTabcontrol.transform.Find("Containers").transform;
            foreach (var containerControl in this.ContainerList)
            {
                containerControl.transform.SetParent(containers);
            }
            base.OnSerialize();
        }

        /// <summary>
        /// 处理JObject向内存对象转换时的数组列表 @see JsonDeserialize
        /// </summary>
        /// <param name="memberType">属性成员类型</param>
        /// <param name="memberName">属性成员名</param>
        /// <param name="existingList">内存对象中现有的数组列表</param>
        /// <param name="listCapacity">json字符串中的数组列表元素数量</param>
        /// <param name="jArray">json字符串对象</param>
        /// <returns>返回所需类型</returns>
        public IList OnListNestedControlDeserialize(Type memberType, string memberName, object existingList, int listCapacity, JArray jArray)
        {
            // Each list request grows the pages from the single default page to listCapacity. With
            // listCapacity 4, for example, three AddTabPage calls give four toggles and four
            // containers. Checking the other list's count means that whichever list is read second
            // finds both lists already past one entry and adds nothing. A listCapacity of 0 or 1
            // adds no pages.
            if (memberType == typeof(List<UnityToggle.UnityToggle>))
            {
                if (this.ContainerList.Count == 1)
                {
                    for (int i = 1; i < listCapacity; i++)
                    {
                        this.AddTabPage();
                    }
                }
                // The existing list is returned for filling in place, so the mounted toggles stay
                // in it.
                return this.OptionList;
            }
            else if (memberType == typeof(List<ContainerControl.ContainerControl>))
            {
                if (this.OptionList.Count == 1)
                {
                    for (int i = 1; i < listCapacity; i++)
                    {
                        this.AddTabPage();
                    }
                }
                return this.ContainerList;
            }
            // Member types other than the two lists get null.
            return null;
        }
    }

    /// <summary>
    /// Reports DeatchControlsList as the detached controls; the field stays null unless something
    /// assigns it.
    /// </summary>
    public class TabControlDeatchabler : DeatchableMonobehaviour
    {
        public List<GameObject> DeatchControlsList = null;

        public override List<GameObject> GetDetachedControls()
        {
            return this.DeatchControlsList;
        }
    }
}
