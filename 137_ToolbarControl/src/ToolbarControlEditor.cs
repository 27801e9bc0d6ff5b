/*
 * Builds the inspector panel for a ToolbarControl and ties its widgets to the control's
 * properties. OnInspectorGui wires the widgets only the first time, when the ToolbarInspector
 * component is absent: direction dropdown, spacing, width and height fields, add button,
 * per-button rows, action trigger and background alpha. It then hands the control its
 * OnAddNewButton and OnfinishCreateChild callbacks. Each per-button row is cloned from a hidden
 * template and mapped to its toolbar button in the control's _objDictionary. Edits flow from
 * widget listeners into control properties, which then resize the toolbar.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Autofac;
using Common;
using Common._3dpControl;
using Common.Utilitys;
using MeldeLor.UI.TextCtrl;
using UnityEngine;
using UnityEngine.UI;
using ButtonControl;
using Object = UnityEngine.Object;

namespace ToolbarControl
{
    [ControlEditor(typeof(ToolbarControl))]
    [Register(typeof(IEditor), "ToolbarControlEditor", Singleton = false)]
    public class ToolbarControlEditor : Editor
    {

        private readonly string _path = Path.Combine(Application.streamingAssetsPath,
            "UIEditor/Editor/Menucontrol/menucontrolinspector.ab");
        /// <summary>
        /// Counter for row names. It only grows, so rows are named 1, 2, 3 and onward over this
        /// editor's life.
        /// </summary>
        private int _index = 0;

        private ToolbarControl _toolbarControl;

        public override string ResPath
        {
            get { return "toolbarcontrolinspector"; }
        }

        public override string BarTitle
        {
            get { return "导航菜单"; }
        }

        /// <summary>
        /// 默认生命周期函数
        /// </summary>
        public override void OnInspectorGui()
        {
            base.OnInspectorGui();
            _toolbarControl = Target as ToolbarControl;
            if (_toolbarControl == null) return;
            // The dictionary is emptied on every call, while rows are put back into it only in the
            // first-setup branch below.
            _toolbarControl._objDictionary.Clear();
            var toolbarInspector = InspectorGameObject.GetComponent<ToolbarInspector>();
            if (toolbarInspector == null)
            {
                // Adding ToolbarInspector marks the panel as set up, so later calls skip the
                // listener wiring and only rebind.
                toolbarInspector = InspectorGameObject.AddComponent<ToolbarInspector>();
                //set init params value
                //1.menu control direction
                DirectionInspector();
                //2.control spacing
                SpacingInspector();
                //3.control button width
                ButtonWidthInspector();
                //4.control button heigh
                ButtonHeighInspector();
                //5.control button add 
                ButtonAddInspector();
                //6.control action call
                RegistAcitionInspector();
                //7.alpha
                RegistBgAlpha();
                //8.点击添加按钮的时候的委托方法
                _toolbarControl.OnAddNewButton = AddButtonInspector;
                //9.初始化完成调用Inspector里的生成按钮的方法
                _toolbarControl.OnfinishCreateChild = InitChildBtnInspector;

  }
            // Bind runs on every call, whether or not this is the first setup.
            toolbarInspector.Bind(_toolbarControl);


        }

        private void RegistBgAlpha()
        {
            var slider = InspectorGameObject.transform.Find("Alpha/Horizontal/Progress").GetComponent<Slider>();
            slider.value = _toolbarControl.BgAlpha;
            var inputField = InspectorGameObject.transform.Find("Alpha/Horizontal/InputField").GetComponent<InputField>();
            // Shows the alpha with one decimal, so 1 becomes "1.0".
            inputField.text = slider.value.ToString("f1");
            inputField.onEndEdit.AddListener(OnEndAlphaInput);
            // Writing slider.value back applies the value the slider accepted to the Image.
            _toolbarControl.BgAlpha = slider.value;
            // The listener is added after the initial assignment, so setting slider.value above
            // does not call OnSliderChange.
            slider.onValueChanged.AddListener(OnSliderChange);
        }

        private void OnSliderChange(float value)
        {
            var inputField2 = InspectorGameObject.transform.Find("Alpha/Horizontal/InputField").GetComponent<InputField>();
            inputField2.text = value.ToString("f1");
            _toolbarControl.BgAlpha = value;
        }

        private void OnEndAlphaInput(string str)
        {
            var slider = InspectorGameObject.transform.Find("Alpha/Horizontal/Progress").GetComponent<Slider>();
            var inputField = InspectorGameObject.transform.Find("Alpha/Horizontal/InputField").GetComponent<InputField>();
            // Text that float.TryParse cannot read, such as a single ".", which the input
            // filter allows, is treated as 0.
            float value;
            if (string.IsNullOrEmpty(str) || !float.TryParse(str, out value)) value = 0;
            //字符为空即将value赋值为0；
            if (string.IsNullOrEmpty(str))
            {
                _toolbarControl.BgAlpha = 0;
                slider.value = 0;
                inputField.text = "0";
            }
            else
            {
                //设置最大值为1
                if (value <= 0) value = 0;
                if (value >= 1) value = 1;
                _toolbarControl.BgAlpha = value;
                // For example, "1.5" becomes 1 and shows as "1.0". Setting slider.value also fires
                // OnSliderChange, which writes the same value again.
                slider.value = value;
                inputField.text = value.ToString("f1");
            }
        }

        /// <summary>
        /// 控件宽度参数
        /// </summary>
        private void ButtonWidthInspector()
        {
            var width = RefreshWidthText();
            // The filter allows digits and one dot, and the width is committed only when editing
            // ends.
            width.onValidateInput = OnValidateInput;
            width.onEndEdit.AddListener(
                delegate
                {
                    OnWidthChanged(width);
                });
        }

        /// <summary>
        /// 控件高度参数
        /// </summary>
        private void ButtonHeighInspector()
        {
            var heigh = RefreshHeighText();
            heigh.onValidateInput = OnValidateInput;
            heigh.onEndEdit.AddListener(
                delegate
                {
                    OnHeighChanged(heigh);
                });
        }

        /// <summary>
        /// 控件Button添加
        /// </summary>
        private void ButtonAddInspector()
        {
            var btn = InspectorGameObject.transform.Find("ButtonOperator/Button").GetComponent<Button>();
            // Rows for the buttons that already exist are created here during first setup, before
            // OnAddNewButton is assigned.
            btn.onClick.AddListener(OnAddButtonClick);
            //init Button List
            InitChildBtnInspector();


        }

        /// <summary>
        /// initialize child inspector
        /// </summary>
        private void InitChildBtnInspector()
        {
            var parent = _toolbarControl.GetCurrentActiveParent();
            if (parent.childCount < 0) return;
            var listBtn = new List<Button>();
            listBtn.Clear();
            for (int i = 0; i < parent.childCount; i++)
            {
                // Only direct children that carry a Button get a row, in sibling order.
                if (parent.GetChild(i).GetComponent<Button>() != null)
                    listBtn.Add(parent.GetChild(i).GetComponent<Button>());
            }
            foreach (var child in listBtn)
            {
                AddButtonInspector(child.gameObject);
            }
        }

        private void OnAddButtonClick()
        {
            // Uses CreateSingleButton rather than AddButton. AddButton would also invoke
            // OnAddNewButton, which is set to AddButtonInspector, and so add a second row for the
            // same button.
            var btnObj = _toolbarControl.CreateSingleButton();
            AddButtonInspector(btnObj);
        }

        /// <summary>
        /// 添加Button inspector
        /// </summary>
        private void AddButtonInspector(GameObject btn)
        {

            if (InspectorGameObject == null) return;
            // The clone is placed beside the template under the scroll view's Content.
            // GetButtonInspectorTemp also hides the template each time, so only clones are
            // visible.
            var obj =
                Object.Instantiate(GetButtonInspectorTemp(), GetButtonInspectorTemp().transform.parent);
            if (obj == null) return;
            obj.name = (++_index).ToString();
            obj.SetActive(true);
            // A fresh clone is the key, so Add never meets a duplicate; the value is the toolbar
            // button this row edits.
            _toolbarControl._objDictionary.Add(obj, btn);
            //删除按钮注册时间
            RegistBtnTitleInspector(obj);

        }
        /// <summary>
        ///注册Action 控件
        /// </summary>
        private void RegistAcitionInspector()
        {
            var action = InspectorGameObject.transform.Find("Action/Horizontal");
            var trigger = _toolbarControl.ActionClick;

            ActionInspector(action, trigger);
        }

        private void ActionInspector(Transform action, IActionTrigger trigger)
        {
            var actionInspector = action.gameObject.AddComponent<ActionTriggerInspector>();
            actionInspector.Init(trigger);
        }

        /// <summary>
        /// 添加Button时注册移除事件
        /// </summary>
        /// <param name="item"></param>
        private void RegistBtnTitleInspector(GameObject item)
        {
            var removeBtn = item.transform.Find("Title/Button").GetComponent<Button>();
            if (removeBtn == null) return;
            // Returns early, with no title and no listener, when the row is not in the dictionary.
            var targetBtn = FindGameObject(item);
            if (targetBtn == null) return;
            var titleText = item.transform.Find("Title/Text").GetComponent<Text>();
            // The title shows the text of the first UIText under the button, or null when there is
            // none.
            titleText.text = targetBtn.GetComponentInChildren<UIText>()?.Text;

            removeBtn.onClick.AddListener(
                () =>
                {
                    	// Removes the mapped button through ToolbarControl.Remove, which destroys
                    	// it and refreshes the toolbar size.
                    	_toolbarControl.Remove(targetBtn);
                    Object.DestroyImmediate(targetBtn);
                });
        }

        private GameObject GetButtonInspectorTemp()
        {
            var temp =
                InspectorGameObject.transform.Find("ButtonContainer/Scroll View/Viewport/Content/ButtonInspector");
            temp.gameObject.SetActive(false);
            return temp.gameObject;
        }
        /// <summary>
        /// 刷新按钮宽度
        /// </summary>
        /// <returns></returns>
        private InputField RefreshWidthText()
        {
            var width = InspectorGameObject.transform.Find("ButtonSize/WidthValue").GetComponent<InputField>();
            width.text = _toolbarControl.Width.ToString();
            return width;
        }
        /// <summary>
        /// 刷新按钮高度
        /// </summary>
        /// <returns></returns>
        private InputField RefreshHeighText()
        {
            var heigh = InspectorGameObject.transform.Find("ButtonSize/HeighValue").GetComponent<InputField>();
            heigh.text = _toolbarControl.Heigh.ToString();
            return heigh;
        }
        /// <summary>
        /// 接收按钮宽度修改
        /// </summary>
        /// <param name="inputField"></param>
        private void OnWidthChanged(InputField inputField)
        {
            if (string.IsNullOrEmpty(inputField.text))
            {
                _toolbarControl.Width = 0;
            }
            else
            {
                try
                {
                    // int.Parse rejects text the filter allows, such as "12.5", and values beyond
                    // the int range; the catch then sets width 0, as empty text does.
                    _toolbarControl.Width = int.Parse(inputField.text);
                }
                catch
                {
                    _toolbarControl.Width = 0;

                }
            }
        }
        /// <summary>
        /// 接收按钮高度修改
        /// </summary>
        /// <param name="inputField"></param>
        private void OnHeighChanged(InputField inputField)
        {
            // Same parsing as OnWidthChanged: empty or unparsable text gives height 0.
            if (string.IsNullOrEmpty(inputField.text))
            {
                _toolbarControl.Heigh = 0;
            }
            else
            {
                try
                {
                    _toolbarControl.Heigh = int.Parse(inputField.text);
                }
                catch
                {
                    _toolbarControl.Heigh = 0;

                }
            }
        }
        /// <summary>
        /// 选择控件排列方向
        /// </summary>
        private void DirectionInspector()
        {
            var dropDown = InspectorGameObject.transform.Find("Direction/Value").GetComponent<Dropdown>();
            dropDown.ClearOptions();
            var opts = dropDown.options;
            // Option order matters: index 0 is horizontal and 1 is vertical, and
            // OnDirectionChanged casts the index straight to DirectionType.
            opts.Add(new Dropdown.OptionData("水平"));
            opts.Add(new Dropdown.OptionData("垂直"));
            dropDown.value = (int)_toolbarControl.CurDirection;
            dropDown.RefreshShownValue();
            // The listener is added after setting value, so the initial assignment does not
            // trigger OnDirectionChanged.
            dropDown.onValueChanged.AddListener(
                delegate
                {
                    OnDirectionChanged(dropDown);
                });
        }

        /// <summary>
        /// 接收控件排列方向修改
        /// </summary>
        /// <param name="dropDown"></param>
        private void OnDirectionChanged(Dropdown dropDown)
        {
            // Setting CurDirection swaps the layout group and re-applies spacing, so the spacing
            // read back next comes from the new group.
            _toolbarControl.CurDirection = (DirectionType)dropDown.value;
            // Writing the field's text fires its onValueChanged listener, which assigns Spacing
            // again from the shown integer.
            RefreshSpacingText();
        }
        /// <summary>
        /// 刷新间距参数栏
        /// </summary>
        /// <returns></returns>
        private InputField RefreshSpacingText()
        {
            var spacing = InspectorGameObject.transform.Find("ButtonSpacing/Value").GetComponent<InputField>();
            spacing.text = _toolbarControl.GetSpacing().ToString();
            return spacing;
        }

        /// <summary>
        /// 间距Spacing 参数控制
        /// </summary>
        private void SpacingInspector()
        {

            var inputField = RefreshSpacingText();
            inputField.onValidateInput = OnValidateInput;
            // Spacing is committed on every keystroke through onValueChanged, while width and
            // height wait for the end of editing.
            inputField.onValueChanged.AddListener(
                delegate
                {
                    OnSpacingChanged(inputField);
                });
        }

        /// <summary>
        /// 屏蔽输入文本栏非法字符
        /// </summary>
        /// <param name="text"></param>
        /// <param name="charIndex"></param>
        /// <param name="addedChar"></param>
        /// <returns></returns>
        private char OnValidateInput(string text, int charIndex, char addedChar)
        {
            // Returning '\0' makes the InputField drop the typed character. A dot is accepted only
            // when the text has none yet, so typing '.' into "1.5" is refused.
            if (addedChar >= '0' && addedChar <= '9')
            {
                return addedChar;
            }
            else
            {
                if (addedChar == '.')
                {
                    if (-1 == text.IndexOf('.'))
                    {
                        return addedChar;
                    }
                    else
                    {
                        return '\0';
                    }
                }
                else
                {
                    return '\0';
                }

            }
        }
        /// <summary>
        /// 接收Spacing栏修改
        /// </summary>
        private void OnSpacingChanged(InputField inputField)
        {
            if (string.IsNullOrEmpty(inputField.text))
            {
                _toolbarControl.Spacing = 0;
            }
            else
            {
                try
                {
                    // Empty or unparsable text, such as "2.5", gives spacing 0. Otherwise the
                    // parsed value goes through Spacing, which resizes the toolbar.
                    _toolbarControl.Spacing = int.Parse(inputField.text);
                }
                catch
                {
                    _toolbarControl.Spacing = 0;
                }
            }
        }
        /// <summary>
        /// 获得字典中对应参数栏的gameobject
        /// </summary>
        private GameObject FindGameObject(GameObject item)
        {
            GameObject target;
            // TryGetValue leaves target null when the row is not a key.
            _toolbarControl._objDictionary.TryGetValue(item, out target);
            return target;
        }
    }
}
