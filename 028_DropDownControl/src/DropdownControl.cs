/*
 * Runtime control that wraps a UnityDropDown and a DropdownExtend on the same GameObject. Most
 * option and display properties pass straight through to DropdownExtend. CurStyle chooses which
 * option list is shown and whether the input field child is visible. OnAwake caches the components
 * and forwards value changes. OnStart subscribes to runtime mode changes and schedules the
 * Template child to be shown and then hidden at the end of a frame. OnDestroy removes that
 * subscription, and OnDeserialized reapplies the sprite group.
 */
using Autofac;
using Common;
using Common._3dpControl;
using Inspector.UI;
using Newtonsoft.Json;
using MeldeLor;
using MeldeLor.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using UICommon._3dpControl;
using UICommon._3dpControl.ControlTransition;
using UnityEngine;
using UnityEngine.UI;
using Dropdown = MeldeLor.UI.UnityDropDown;
using NAssetsDatabase;
using UnityImage;
using UnityEngine.Events;
using System.ComponentModel;

namespace DropDownControl
{
    /// <summary>
    /// Carries the selected option index, raised again from the inner dropdown's onValueChanged.
    /// </summary>
    public class DropdownValueChangedEvent : UnityEvent<int>
    {
    }

    /// <summary>
    /// Registered under "DropDownControl", the key also used by DropDownFactory and
    /// DropDownInfo.ControlType.
    /// </summary>
    [Autofac.Register(typeof(IControl), "DropDownControl")]
    public class DropDownControl : Control, IDynamicControlSetter
    {
        #region member
        /// <summary>
        /// Set only in OnAwake. Every pass-through property below needs OnAwake to have run, or it
        /// throws NullReferenceException.
        /// </summary>
        private DropdownExtend _extend;
        private UnityDropDown _dropdown;
        // Made with the control, so a loaded design's map has a group to fill in place.
        private AssetGroupSprite _dropDownListSprites = new AssetGroupSprite();
        /// <summary>
        /// Built in OnAwake around the dropdown. DropdownSkinSuite registers the highlight, pressed
        /// and disabled skins on it.
        /// </summary>
        public ControlSelectable ControlSelectable;
        /// <summary>
        /// These four fields are assigned by DropDownFactory.Mount after the component is added.
        /// </summary>
        public UnityImage.UnityImage ArrowImageControl;
        public UnityImage.UnityImage TempScrollviewControl;
        public UnityToggleComponent ToggleComponent;
        public UnityInputField.UnityInputField InputFiled;
        private GameObject _template;

        /// <summary>
        /// Backing list for DropDownInputStringList. It reaches DropdownExtend only through that
        /// setter or through RefreshData.
        /// </summary>
        List<string> _inputStringList = new List<string>();
        [JsonIgnore]
        public DropdownValueChangedEvent OnValueChanged { get; set; } = new DropdownValueChangedEvent();
        public string NormalString;
        public string InputString;
        /// <summary>
        /// Appends the pending NormalString, even if it is empty, and then clears it.
        /// AddInputString follows the same pattern.
        /// </summary>
        public void AddNormalStrings()
        {
            DropDownStringList.Add(NormalString);
            NormalString = "";
        }
        public void AddInputString()
        {
            DropDownInputStringList.Add(InputString);
            InputString = "";
        }
        public void ClearNormalStrings()
        {
            DropDownStringList.Clear();
        }
        public void ClearInputStrings()
        {
            DropDownInputStringList.Clear();
        }

        /// <summary> 取得和设置下拉菜单中的选项,显示在图片下拉框中 </summary>
        [JsonIgnore]
        public List<Sprite> DropDownSpritesList
        {
            get { return _extend.ImageModeOptions; }
            set { _extend.ImageModeOptions = value; }
        }

        /// <summary> 刷新（下拉框的数据） </summary>
        public void RefeshData()
        {
            _extend.RefreshDropdownData();
        }

        /// <summary> 其他模式：没内容时下拉框显示的内容 </summary>
        public string DropDownTipsLabel
        {
            get { return _extend.TipsString; }
            set { _extend.TipsString = value; }
        }

        /// <summary> 取得和设置下拉列表的宽度 </summary>
        public int DropTemplateWidth
        {
            get { return _extend.TemplateWidth; }
            set { _extend.TemplateWidth = value; }
        }

        int normalWidth = 160;//普通模式下，下拉框的宽度
        int shortWidth = 50;//短模式下，下拉框的宽度

        public DropdownExtend.DefaultLabelType DefaultLabel
        {
            get { return _extend.LabelType; }
            set { _extend.LabelType = value; }
        }

        [SerializeField]
        public List<string> DropDownStringList
        {
            get { return _extend.NormalModeOptions; }
            set { _extend.NormalModeOptions = value; }
        }
        [SerializeField]
        public List<string> DropDownInputStringList
        {
            get { return _inputStringList; }
            set
            {
                // The setter shares this same list instance with DropdownExtend. Later Add and
                // Clear calls therefore change its input-mode options without another assignment.
                _inputStringList = value;
                _extend.InputModeOptions = _inputStringList;
            }
        }

        public AssetGroupSprite DropDownListSprites
        {
            get { return _dropDownListSprites; }
            set
            {
                _dropDownListSprites = value;
                // The apply callback copies the group's Sprites into the image-mode options. A
                // null value skips both binding and Apply.
                _dropDownListSprites?.SetApplyCallback(gameObject, () => { DropDownSpritesList = _dropDownListSprites.Sprites; }, () => { });
                _dropDownListSprites?.Apply();
            }
        }

        /// <summary>
        /// NormalMode and ImageMode hide the InputField child. OtherMode shows it. RefreshData then
        /// pushes the list that matches the new style.
        /// </summary>
        public DropDownStyle CurStyle
        {
            get { return _extend.DropdownStyle; }
            set
            {
                // Throws NullReferenceException if there is no child named InputField.
                var GetObj = transform.Find("InputField").gameObject;
                _extend.DropdownStyle = value;
                switch (_extend.DropdownStyle)
                {
                    case DropDownStyle.NormalMode://普通模式
                        
                        //默认激活UnityInputfield控件
                        SetInternal(GetObj, true);
                        GetObj.gameObject.SetActive(false);
                        break;
                    case DropDownStyle.ImageMode://图片模式
                        //默认激活UnityInputfield控件
                        SetInternal(GetObj, true);
                        GetObj.gameObject.SetActive(false);
                        break;
                    case DropDownStyle.OtherMode://其他模式
                        // Activated first for the same reason, so SetInternal can reach its
                        // controls.
                        GetObj.gameObject.SetActive(true);
                        //不激活UnityInputfield控件
                        SetInternal(GetObj, false);
                        break;
                }
                RefreshData();
            }
        }

        #endregion


        #region Implemets

        protected override void OnAwake()
        {
            base.OnAwake();
            _dropdown = GetComponent<Dropdown>();
            _extend = GetComponent<DropdownExtend>();
            _template = transform.Find("Template").gameObject;
            ControlSelectable = new ControlSelectable(_dropdown);
            // The lambda reads the OnValueChanged property when the event fires. A handler object
            // assigned after Awake therefore still receives events.
            _dropdown.onValueChanged.AddListener((index) => { 
                OnValueChanged?.Invoke(index);
            });
            
        }
        /// <summary>
        /// 取得下拉框的选项的值
        /// </summary>
        /// <returns></returns>
        public int GetCurrentDropdownIndex()
        {
            // Returns -1 until OnAwake has cached the dropdown.
            return _dropdown == null ? -1 : _dropdown.value;
        }
       

        /// <summary>
        /// Every mode ends with RefreshData. Runtime mode also closes the list once the current
        /// frame has ended.
        /// </summary>
        private void OnRuntimeModeChage(RuntimeMode Mode)
        {
            switch (Mode)
            {
                case RuntimeMode.Inspector:
                    break;
                case RuntimeMode.Runtime:
                    // 如果是运行态模式，关闭下拉的列表
                    Common.Task.CreateTask(WaitFrameToActive(false), true);
                    break;
            }
            RefreshData();
        }

        /// <summary>
        /// Assigns the current style's list back to DropdownExtend and then rebuilds. In ImageMode
        /// the value is read from DropdownExtend itself, so the same list is reassigned.
        /// </summary>
        private void RefreshData()
        {
            switch (CurStyle)
            {
                case DropDownStyle.ImageMode:
                    _extend.ImageModeOptions = DropDownSpritesList;
                    break;
                case DropDownStyle.OtherMode:
                    _extend.InputModeOptions = DropDownInputStringList;
                    break;
                case DropDownStyle.NormalMode:
                    _extend.NormalModeOptions = DropDownStringList;
                    break;
            }
            _extend.RefreshDropdownData();
        }
        internal void DeActiveDropdownTemplate()
        {
            StartCoroutine(WaitFrameToActive(false));
        }
        /// <summary>
        /// Waits for the end of the frame so ActiveTemplate runs after that frame's UI work.
        /// </summary>
        internal IEnumerator WaitFrameToActive(bool active)
        {
            yield return new WaitForEndOfFrame();
            ActiveTemplate(active);
        }
        internal void ActiveTemplate(bool active)
        {
            // GameObject.Find searches the whole scene for an active object named "Blocker". The
            // blocker is hidden through DropdownExtend only when one exists.
            var blocker = GameObject.Find("Blocker");
            if (blocker != null)
                _extend.HideBlocker();
            //通过Dropdown控件，调用隐藏DropDownList方法，将子模板隐藏
            var Templatetransform = transform.Find("Template");
            if (Templatetransform != null)
                Templatetransform.gameObject.SetActive(active);
        }

        protected override void OnStart()
        {
            base.OnStart();
            // Ensures a sprite group exists even if deserialization left the field null.
            _dropDownListSprites = _dropDownListSprites ?? new AssetGroupSprite();

            // This subscription must be matched by the removal in OnDestroy. Otherwise the runtime
            // keeps calling into a destroyed control.
            DependencyInjection.Container.Resolve<Common.IRuntime>().RuntimeContextChangedEvent += OnRuntimeModeChage;
            // Schedules showing the Template at the end of the frame. The next line schedules
            // hiding it in the same way.
            Common.Task.CreateTask(WaitFrameToActive(true), true);
            DeActiveDropdownTemplate();


        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            DependencyInjection.Container.Resolve<Common.IRuntime>().RuntimeContextChangedEvent -= OnRuntimeModeChage;
        }

        public override void OnDeserialized()
        {
            base.OnDeserialized();
            // The map fills the group in place, past the setter that binds and applies it.
            DropDownListSprites = DropDownListSprites;
        }

        /** 设置是否是系统Control */
        public void SetInternal(GameObject objControl, bool iinternal)
        {
            if (objControl == null)
                throw new ArgumentNullException("objControl");

            var controls = objControl.GetComponentsInChildren<Control>();
            if (controls == null)
                throw new NotSupportedException("设置对象必须是Control!");

            foreach (Control ctrl in controls)
            {
                ctrl.IsInternalControl = iinternal;
            }
        }

        #endregion
    }
    class DropDownInspector : MonoBehaviour
    {
        private DropDownControl _proxy;
        /// <summary>
        /// Stores the control to inspect. Null is rejected.
        /// </summary>
        public void Bind(DropDownControl proxy)
        {
            if (proxy == null)
                throw new ArgumentNullException("proxy");
            _proxy = proxy;
        }
    }
}
