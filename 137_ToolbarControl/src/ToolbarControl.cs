/*
 * Runs a toolbar of ButtonControl children laid out in a row or a column directly under this
 * object's own RectTransform. Button width, height and spacing are kept in fields and pushed to
 * each button's LayoutElement and to a HorizontalLayoutGroup or VerticalLayoutGroup. Changes to
 * width, height, spacing and direction end in RefreshRectSizeDelta, which resizes the toolbar from
 * Count and publishes ControlSizeChangeEvent. New buttons come from the factory resolved in
 * OnAwake, so OnAwake must run before any button is created. Clicks come from the
 * ToolbarControlClickHandler on the same object and are passed on to ActionClick and OnClick,
 * while the editor fills _objDictionary and the two callbacks to keep its rows in step with the
 * buttons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autofac;
using Common;
using Common._3dpControl;
using Common.Events;
using ButtonControl;
using Newtonsoft.Json.Linq;
using Tomato.Events;
using UICommon;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace ToolbarControl
{
    public class ToolbarControl : Control, IToolbarControl, IListNestedControlDeserialize
    {
        #region 参数变量
        /// <summary>
        /// Invoked second on each left click, after ActionClick fires, because OnAwake registers
        /// OnActionClick first.
        /// </summary>
        public ToolbarControlClickedEvent OnClick { get; } = new ToolbarControlClickedEvent();    //自定义点击事件
        public ActionTrigger ActionClick { get; } = new ActionTrigger();    //切图事件



        /// <summary>
        /// Number of Button components found under the toolbar. RereshCurrentChildCount overwrites
        /// it after each add or remove, RefreshRectSizeDelta multiplies width, height and spacing
        /// by it, and CreateChildButton reads it as how many buttons to make.
        /// </summary>
        public int Count { get; set; } = 0;
        private int _spcing = 1;  //Button间距

        private int _btnWidth = 60;        //Button宽度
        private int _btnHeigh = 30;       //Button高度

        private List<ButtonControl.ButtonControl> _listItems = new List<ButtonControl.ButtonControl>();
        private float _bgAlpha = 1;
        /// <summary>
        /// Padding added once to each axis of the size computed in RefreshRectSizeDelta.
        /// </summary>
        private const int Extentsize = 15;      //基础大小

        /// <summary>
        /// Set by the editor. OnfinishCreateChild runs after CreateChildButton has made its
        /// buttons, and OnAddNewButton receives each button made through AddButton.
        /// </summary>
        internal Action OnfinishCreateChild;
        internal Action<GameObject> OnAddNewButton;
        /// <summary>
        /// Keys are the editor's inspector row objects and values are the toolbar buttons they
        /// edit. RemoveButton searches it by value to find a button's row.
        /// </summary>
        internal Dictionary<GameObject, GameObject> _objDictionary = new Dictionary<GameObject, GameObject>();    //数据字典

        private DirectionType _curDirection = DirectionType.Horizontal;  //当前导航菜单方向
        #endregion

        protected ToolbarControlFactory Factory;

        /// <summary>
        /// 获得Button列表
        /// </summary>
        /// <returns></returns>
        public List<GameObject> GetButtonList()
        {
            // Returns every direct child of the layout parent in sibling order, not only the
            // children that carry a Button.
            var list = new List<GameObject>();
            list.Clear();
            var parent = GetCurrentActiveParent();
            if (parent == null) throw new ArgumentNullException("parent");
            for (var i = 0; i < parent.childCount; i++)
            {
                list.Add(parent.GetChild(i).gameObject);
            }

            return list;
        }


        /// <summary>
        /// 按钮高度
        /// </summary>
        public int Heigh
        {
            get { return _btnHeigh; }
            set
            {
                // After the stored height changes, RefreshRectSizeDelta recomputes the toolbar
                // size so it matches the new button height; Spacing and Width follow the same
                // pattern.
                SetProperty(ref _btnHeigh, value, SetHeigh);
                RefreshRectSizeDelta();
            }
        }

        /// <summary>
        /// 按钮间距
        /// </summary>
        public int Spacing
        {
            get { return _spcing; }
            set
            {
                SetProperty(ref _spcing, value, SetSpacing);
                RefreshRectSizeDelta();
            }
        }

        /// <summary>
        /// 设置间距
        /// </summary>
        /// <param name="spacing"></param>
        private void SetSpacing(int spacing)
        {
            // Writes to the layout group that matches the direction, which must already be on the
            // object; ChangeHorGroup and ChangeVertGroup add it. A direction outside the two cases
            // changes nothing.
            switch (CurDirection)
            {
                case DirectionType.Horizontal:
                    var hortizonalGroup = GetCurrentActiveParent();
                    var hlayout = hortizonalGroup.GetComponent<HorizontalLayoutGroup>();
                    hlayout.spacing = spacing;
                    break;
                case DirectionType.Vertical:
                    var verticalGroup = GetCurrentActiveParent();
                    var vLayout = verticalGroup.GetComponent<VerticalLayoutGroup>();
                    vLayout.spacing = spacing;
                    break;
            }
        }

        public int GetSpacing()
        {
            // Reads the spacing the layout group actually applies rather than _spcing, truncated
            // to int, so 2.7 becomes 2. A direction outside the two cases returns 0.
            var spcing = 0;
            switch (CurDirection)
            {
                case DirectionType.Horizontal:
                    var hortizonalGroup = GetCurrentActiveParent();
                    var hlayout = hortizonalGroup.GetComponent<HorizontalLayoutGroup>();
                    spcing = (int)hlayout.spacing;
                    break;
                case DirectionType.Vertical:
                    var verticalGroup = GetCurrentActiveParent();
                    var vLayout = verticalGroup.GetComponent<VerticalLayoutGroup>();
                    spcing = (int)vLayout.spacing;
                    break;
            }

            return spcing;
        }
        /// <summary>
        /// 设置排列方式
        /// </summary>
        /// <param name="type"></param>
        private void SetDirection(DirectionType type)
        {
            // RefreshRectSizeDelta also swaps the layout group for the new direction, so storing
            // the field alone would leave the old group in place.
            _curDirection = type;
            RefreshRectSizeDelta();
        }

        /// <summary>
        /// 按钮宽度
        /// </summary>
        public int Width
        {
            get { return _btnWidth; }
            set
            {
                SetProperty(ref _btnWidth, value, SetWidth);
                RefreshRectSizeDelta();
            }
        }

        public List<ButtonControl.ButtonControl> Items
        {
            get { return _listItems; }
            set { _listItems = value; }
        }

        public float BgAlpha
        {
            get { return _bgAlpha; }
            set
            {
                _bgAlpha = value;
                SetBgAlpha(value);
            }
        }

        internal DirectionType CurDirection
        {
            get { return _curDirection; }
            set { SetDirection(value); }
        }

        public int Direction
        {
            get { return (int)CurDirection; }
            set { SetDirectionIntValue(value); }
        }

        private void SetDirectionIntValue(int value)
        {
            // Only 0 and 1 pass before the cast. The editor dropdown uses the same indices, with 0
            // for horizontal and 1 for vertical.
            if (value > 1 || value < 0) throw new ArgumentException("value 值只能是0或者1");
            CurDirection = (DirectionType)value;
        }



        private void SetBgAlpha(float value)
        {
            // Expects an Image on this object. Only its alpha is replaced; red, green and blue are
            // kept.
            var image = transform.GetComponent<Image>();
            image.color = new Color(image.color.r, image.color.g, image.color.b, value);
        }
        /// <summary>
        /// 设置Button组宽度
        /// </summary>
        /// <param name="width"></param>
        private void SetWidth(int width)
        {
            // GetComponentsInChildren skips inactive buttons by default. The loop stops at the
            // first button without a LayoutElement, which leaves that button and all later ones at
            // their old width.
            var buttons = GetComponentsInChildren<Button>();
            if (buttons.Length == 0) return;

            for (int i = 0; i < buttons.Length; i++)
            {
                var layouEle = buttons[i].GetComponent<LayoutElement>();
                if (layouEle == null) return;
                layouEle.minWidth = width;
            }
        }

        /// <summary>
        /// 设置Button组高度
        /// </summary>
        /// <param name="heigh"></param>
        private void SetHeigh(int heigh)
        {
            // Same walk as SetWidth: it stops at the first button without a LayoutElement.
            var buttons = GetComponentsInChildren<Button>();
            if (buttons.Length == 0) return;
            for (int j = 0; j < buttons.Length; j++)
            {
                var layouEle = buttons[j].GetComponent<LayoutElement>();
                if (layouEle == null) return;
                layouEle.minHeight = heigh;
            }
        }



        protected override void OnAwake()
        {
            base.OnAwake();
            // Requires a ToolbarControlClickHandler on the same GameObject. The listener order
            // makes ActionClick fire before OnClick on each click.
            var clickHandler = gameObject.GetComponent<ToolbarControlClickHandler>();
            clickHandler.OnClick.AddListener(OnActionClick);
            clickHandler.OnClick.AddListener(OnImageClick);

            // Keyed by the type name "ToolbarControl". The as cast leaves Factory null if a
            // different factory type is registered under that key, and CreateButton depends on it.
            Factory = DependencyInjection.Container.ResolveKeyed<IControlFactory>(typeof(ToolbarControl).Name) as ToolbarControlFactory;
        }


        protected override void OnStart()
        {
            base.OnStart();
            var buttons = GetComponentsInChildren<Button>();
            // With no buttons, the toolbar gets the same 40 by 40 placeholder size that
            // RefreshRectSizeDelta uses when Count is 0.
            if (buttons.Length == 0)
            {
                var rect = transform as RectTransform;
                if (rect != null) rect.sizeDelta = new Vector2(40, 40);
            }
            else
            {
                for (int i = 0; i < buttons.Length; i++)
                {
                    // Reuses the button's LayoutElement if it has one, else adds one.
                    var layouElement = buttons[i].GetComponent<LayoutElement>();
                    if (layouElement == null)
                        layouElement = buttons[i].gameObject.AddComponent<LayoutElement>();
                    // Applies the stored height and width so that buttons loaded without them
                    // match the toolbar settings.
                    layouElement.minHeight = Heigh;
                    layouElement.minWidth = Width;
                }
            }
        }

        /// <summary>
        /// 子控件状态更改时 刷新Rect 大小
        /// </summary>
        internal void OnChangeChildRefresh()
        {
            // The recount comes first because RefreshRectSizeDelta sizes the toolbar from Count.
            RereshCurrentChildCount();
            RefreshRectSizeDelta();
        }

        /// <summary>
        /// 创建Button子控件
        /// </summary>
        private void CreateChildButton()
        {
            // Count is not refreshed inside the loop, so this makes as many buttons as Count held
            // on entry. The refresh after the loop sets Count to the number actually found, which
            // includes buttons that were already present.
            for (int i = 0; i < Count; i++)
            {
                InternalCreateSingleButton();
            }

            OnChangeChildRefresh();
            OnfinishCreateChild?.Invoke();
        }

        /// <summary>
        /// 刷新子控件长度
        /// </summary>
        /// <returns></returns>
        private int RereshCurrentChildCount()
        {
            var parent = GetCurrentActiveParent();
            // GetComponentsInChildren also returns a Button on the toolbar itself and Buttons
            // nested deeper inside a child, and it skips inactive ones.
            var buttons = parent.GetComponentsInChildren<Button>();
            Count = buttons.Length;
            return Count;
        }
        /// <summary>
        /// 生成一个Button
        /// </summary>
        internal GameObject CreateSingleButton()
        {
            var buttonObj = InternalCreateSingleButton();
            // Sets Is3dpControl to false on the new button's Control. Buttons made by
            // CreateChildButton or by deserialization do not go through this step.
            ControlUtility.GetControl<Control>(buttonObj).Is3dpControl = false;
            OnChangeChildRefresh();
            return buttonObj;
        }

        private GameObject InternalCreateSingleButton()
        {
            //根据排列方向设置间距
            SetSpacing(Spacing);
            // Items gains the new ButtonControl here; the Count refresh is left to the caller.
            var btnControl = CreateButton();
            Items.Add(btnControl);
            return btnControl.gameObject;
        }

        /// <summary>
        /// 添加CreateButton 到父节点下
        /// </summary>
        private ButtonControl.ButtonControl CreateButton()
        {
            var parent = GetCurrentActiveParent();
            GameObject buttonObj = null;
            buttonObj = Factory.CreateButton(parent);
            // The LayoutElement minimum sizes set below decide each button's size, because the
            // layout groups are created with childForceExpand off.
            var layoutEle = buttonObj.AddComponent<LayoutElement>();
            buttonObj.transform.localRotation = new Quaternion(0, 0, 0, 0);
            // Position and scale are reset so the new button starts at the parent's origin with
            // unit scale before the layout group places it.
            buttonObj.transform.localPosition = Vector3.zero;
            buttonObj.transform.localScale = Vector3.one;
            layoutEle.minWidth = Width;
            layoutEle.minHeight = Heigh;
            buttonObj.GetComponent<Button>().transition = Selectable.Transition.SpriteSwap;
            return buttonObj.GetComponent<ButtonControl.ButtonControl>();
        }

        /// <summary>
        /// 添加新button
        /// </summary>
        public GameObject AddButton()
        {
            var buttonObj = CreateSingleButton();
            // The editor hook runs after the button exists and Count has been updated. The second
            // refresh then repeats the count and the size after the hook has run.
            OnAddNewButton?.Invoke(buttonObj);
            OnChangeChildRefresh();
            return buttonObj;
        }


        /// <summary>
        /// 物体删除按钮
        /// </summary>
        /// <param name="item"></param>
        internal void Remove(GameObject item)
        {
            //1.移除字典中的参数物体
            _objDictionary.Remove(item);
            Items.Remove(item.GetComponent<ButtonControl.ButtonControl>());
            //2.删除克隆的物体
            Object.DestroyImmediate(item);
            // DestroyImmediate above removes the object at once, so this recount no longer
            // includes it. A deferred Destroy would still be counted until the frame ends.
            OnChangeChildRefresh();
        }

        /// <summary>
        /// 删除Button
        /// </summary>
        /// <param name="index"></param>
        public void RemoveButton(int index)
        {

            var parent = GetCurrentActiveParent();
            // index counts every child of the layout parent in sibling order, not only buttons. An
            // empty toolbar, or an index outside 0 to childCount-1, throws.
            if (parent.childCount == 0) throw new ArgumentOutOfRangeException("当前没有按钮可被删除");
            if (index >= parent.childCount || index < 0) throw new ArgumentOutOfRangeException("index超出范围");
            var child = parent.GetChild(index);
            // Finds the editor row mapped to this button by scanning the dictionary values; that
            // row is destroyed together with the button.
            var paramObj = GetKeyFromValue(child.gameObject);
            Items.Remove(child.GetComponent<ButtonControl.ButtonControl>());
            Object.DestroyImmediate(paramObj);
            Object.DestroyImmediate(child.gameObject);
            OnChangeChildRefresh();
        }

        private GameObject GetKeyFromValue(GameObject item)
        {
            // Linear scan that returns the first match. With no match, FirstOrDefault yields a
            // default pair whose Key is null.
            return _objDictionary.FirstOrDefault(q => q.Value == item).Key;
        }
        /// <summary>
        /// 编辑器Gui更改后调用
        /// </summary>
        private void RefreshRectSizeDelta()
        {
            // rec and parent are the same RectTransform. A plain Transform makes the method return
            // before it publishes anything.
            var rec = transform as RectTransform;
            var parent = rec;
            if (parent == null) return;
            switch (CurDirection)
            {
                case DirectionType.Horizontal:
                    // Swaps in the horizontal group before sizing, so a direction change takes
                    // effect here.
                    ChangeHorGroup();
                    // With Count 3, Spacing 1, Width 60 and Heigh 30, this gives 3*1 + 3*60 + 15 =
                    // 198 wide and 30 + 15 = 45 high. Spacing is counted once per button.
                    var horSizeDelta = new Vector2(Count * Spacing + Count * Width + Extentsize, Heigh + Extentsize);
                    parent.sizeDelta = horSizeDelta;
                    //在最小值按钮的大小实为（40，40）
                    if (Count <= 0)
                        rec.sizeDelta = new Vector2(40, 40);
                    break;
                case DirectionType.Vertical:
                    ChangeVertGroup();
                    // With the same values, a column gives 60 + 15 = 75 wide and 3*1 + 30*3 + 15 =
                    // 108 high.
                    var verSizeDelta = new Vector2(Width + Extentsize, Count * Spacing + Heigh * Count + Extentsize);
                    parent.sizeDelta = verSizeDelta;
                    //在最小值按钮的大小实为（40，40）
                    if (Count <= 0)
                        rec.sizeDelta = new Vector2(40, 40);
                    break;
            }

            // Every call publishes ControlSizeChangeEvent with this control as payload, even when
            // the size is unchanged.
            var eventAggregator = DependencyInjection.Container.Resolve<IEventAggregator>();
            eventAggregator.GetEvent<ControlSizeChangeEvent>().Publish(this);
        }
        /// <summary>
        /// 传播自定义事件
        /// </summary>
        private void OnActionClick()
        {
            ActionClick.Fire();
        }

        private void OnImageClick()
        {
            OnClick?.Invoke();
        }

        /// <summary>
        /// 获取激活状态父物体
        /// </summary>
        /// <returns></returns>
        internal Transform GetCurrentActiveParent()
        {
            // Both directions resolve to this control's own transform, so buttons are direct
            // children in either layout. A value outside the two cases returns null.
            Transform hParent = null;
            switch (CurDirection)
            {
                case DirectionType.Horizontal:
                    hParent = transform;
                    break;
                case DirectionType.Vertical:
                    hParent = transform;
                    break;
            }

            return hParent;
        }
        private void ChangeHorGroup()
        {
            // DestroyImmediate removes the vertical group within this call, before the horizontal
            // group is looked up and added.
            var ve = gameObject.GetComponent<VerticalLayoutGroup>();
            if (ve != null)
                Object.DestroyImmediate(ve);
            var gro = gameObject.GetComponent<HorizontalLayoutGroup>();
            if (gro == null)
            {
                // A new group gets no forced expansion and centred children, so each button keeps
                // its LayoutElement minimum size. An existing group's settings are left alone.
                var hgro = gameObject.AddComponent<HorizontalLayoutGroup>();
                hgro.childForceExpandHeight = false;
                hgro.childForceExpandWidth =false;
                hgro.childAlignment = TextAnchor.MiddleCenter;
            }
            // Re-applies the stored spacing to whichever group is now present.
            SetSpacing(Spacing);
        }

        private void ChangeVertGroup()
        {
            // Mirror of ChangeHorGroup for the column layout: the horizontal group goes first,
            // then the vertical group is ensured.
            var hoGro = gameObject.GetComponent<HorizontalLayoutGroup>();
            if (hoGro != null)
                Object.DestroyImmediate(hoGro);
            var vertGro = gameObject.GetComponent<VerticalLayoutGroup>();
            if (vertGro == null)
            {
                var vgro = gameObject.AddComponent<VerticalLayoutGroup>();
                vgro.childForceExpandHeight = false;
                vgro.childForceExpandWidth = false;
                vgro.childAlignment = TextAnchor.MiddleCenter;
            }
            SetSpacing(Spacing);
        }

        private void ChangeParent(Transform from, Transform to)
        {
            if (from == null) throw new ArgumentNullException("from");
            if (to == null) throw new ArgumentNullException("to");
            // Moves every object under from that carries a LayoutElement to to, at any depth and
            // including from itself. SetParent keeps world positions.
            var layoutEles = from.GetComponentsInChildren<LayoutElement>();
            if (layoutEles.Length == 0) return;

            foreach (var layoutEle in layoutEles)
            {
                layoutEle.gameObject.transform.SetParent(to);
            }
        }

        #region 序列化数据


        public IList OnListNestedControlDeserialize(Type memberType, string memberName, object existingList, int listCapacity,
            JArray jArray)
        {
            // Only a List<ButtonControl> member is handled. listCapacity new buttons are built
            // through CreateButton under the layout parent and returned, and existingList and
            // jArray are not read. These buttons are not added to Items, Count is not refreshed,
            // and any other member type gets null.
            if (memberType == typeof(List<ButtonControl.ButtonControl>))
            {
                var buttons = new List<ButtonControl.ButtonControl>();
                for (int i = 0; i < listCapacity; i++)
                {
                    var btnControl = CreateButton();
                    buttons.Add(btnControl);
                }
                return buttons;
            }

            return null;
        }

        #endregion
    }
}
