/*
 * Builds the inspector panel for a horizontal scroll bar control and writes edits from it back to
 * that control. Each time the inspector is shown, OnInspectorGui casts Target and passes the
 * inspector's root transform to InitHorizontalScrollBar, which finds named rows by path. Five
 * number fields are filled from the control, and on every text change OnValueChanged parses them
 * into the matching float property. Eighteen sprite rows show the control's current path and get
 * an NAssetResBinder whose OnBindEvent calls a one-line handler that stores the new path. All
 * handlers write through _horizontalScrollBarProxy, so it must be set before any row is bound.
 */
using System;
using Autofac;
using Common;
using NAssetsDatabase.Control;
using UnityEngine;
using UnityEngine.UI;

namespace HorizontalScrollBarControl
{
    /// <summary>
    /// Ties this editor to HorizontalScrollBarControl and registers it as a single shared IEditor
    /// instance, so its fields carry over from one inspector showing to the next.
    /// </summary>
    [ControlEditor(typeof(HorizontalScrollBarControl))]
    [Register(typeof(IEditor), "HorizontalScrollBarEditor", Singleton = true)]
    public class HorizontalScrollBarEditor : Editor
    {
        /// <summary>
        /// Names the inspector layout resource, and every path passed to rootTrans.Find below must
        /// match a child in that layout.
        /// </summary>
        public override string ResPath
        {
            get { return "HorizontalScrollBarInspector"; }
        }

        public override string BarTitle
        {
            get { return "水平滑动栏"; }
        }

        /// <summary>
        /// The control being edited. It is set on each OnInspectorGui call and read by every change
        /// handler, so edits go to whichever target was shown last.
        /// </summary>
        private HorizontalScrollBarControl _horizontalScrollBarProxy;

        /// <summary>
        /// Runs the base inspector setup first, then binds this panel's rows to the current target.
        /// </summary>
        public override void OnInspectorGui()
        {
            base.OnInspectorGui();

            // A direct cast, so a Target of any other type throws InvalidCastException here
            // instead of yielding null.
            _horizontalScrollBarProxy = (HorizontalScrollBarControl) Target;
            var rootTrans = InspectorGameObject.transform;
            InitHorizontalScrollBar(_horizontalScrollBarProxy, rootTrans);
        }

        private HorizontalScrollBar _horizontalScrollBar;
        /// <summary>
        /// Kept as fields so OnValueChanged can tell which field fired by comparing references.
        /// </summary>
        private InputField _minScrollValueInputfield;
        private InputField _maxScrollValueInputfield;
        private InputField _scrollValueInputfield;
        private InputField _pageSizeInputfield;
        private InputField _lineSizeInputfield;

        /// <summary>
        /// Fills each row from the control's current values and wires it back to the control. A row
        /// missing from the layout makes Find return null, and the following GetComponent call then
        /// throws.
        /// </summary>
        private void InitHorizontalScrollBar(HorizontalScrollBarControl horizontalScrollBarProxy, Transform rootTrans)
        {
            //最小值
            _minScrollValueInputfield = rootTrans.Find("MinScrollValue/Value").GetComponent<InputField>();
            // The text is filled before the listener below is attached, so this initial fill is
            // not passed to the new listener.
            _minScrollValueInputfield.text = horizontalScrollBarProxy.MinScrollValue.ToString();
            // Fires on every keystroke, so the property follows partial input; typing "12" first
            // writes 1 and then 12.
            _minScrollValueInputfield.onValueChanged.AddListener(_ => { OnValueChanged(_minScrollValueInputfield); });

            //最大值
            _maxScrollValueInputfield = rootTrans.Find("MaxScrollValue/Value").GetComponent<InputField>();
            _maxScrollValueInputfield.text = horizontalScrollBarProxy.MaxScrollValue.ToString();
            _maxScrollValueInputfield.onValueChanged.AddListener(_ => { OnValueChanged(_maxScrollValueInputfield); });

            //当前位置
            _scrollValueInputfield = rootTrans.Find("ScrollValue/Value").GetComponent<InputField>();
            _scrollValueInputfield.text = horizontalScrollBarProxy.ScrollValue.ToString();
            _scrollValueInputfield.onValueChanged.AddListener(_ => { OnValueChanged(_scrollValueInputfield); });

            //单页大小
            _pageSizeInputfield = rootTrans.Find("PageSize/Value").GetComponent<InputField>();
            _pageSizeInputfield.text = horizontalScrollBarProxy.PageSize.ToString();
            _pageSizeInputfield.onValueChanged.AddListener(_ => { OnValueChanged(_pageSizeInputfield); });

            //单次增值
            _lineSizeInputfield = rootTrans.Find("LineSize/Value").GetComponent<InputField>();
            _lineSizeInputfield.text = horizontalScrollBarProxy.LineSize.ToString();
            _lineSizeInputfield.onValueChanged.AddListener(_ => { OnValueChanged(_lineSizeInputfield); });
           
            //背景(norml常规)精灵图路径
            GameObject spriteGameObject = rootTrans.Find("BackgroundNormalSprite").gameObject;
            // Attaches the binder whose OnBindEvent stores a newly chosen background sprite path
            // on the control.
            BindSpriteRow(spriteGameObject, OnBackgroundNormalSpriteChanged);

            // Each sprite row holds its path text in a child named "InputFiled".
            InputField inputField = spriteGameObject.transform.Find("InputFiled").GetComponent<InputField>();
            // The field is made writable only long enough to show the control's current path, then
            // left read-only so the path cannot be typed in by hand.
            inputField.readOnly = false;
            inputField.text = _horizontalScrollBarProxy.BackgroundNormalSpritePath;
            inputField.readOnly = true;

            //背景(highlight高亮)精灵图路径
            spriteGameObject = rootTrans.Find("BackgroundHighlightedSprite").gameObject;
            BindSpriteRow(spriteGameObject, OnBackgroundHighlightedSpriteChanged);

            inputField = spriteGameObject.transform.Find("InputFiled").GetComponent<InputField>();
            inputField.readOnly = false;
            inputField.text = _horizontalScrollBarProxy.BackgroundHighlightedSpritePath;
            inputField.readOnly = true;

            //背景(begingDrag拖拽)精灵图路径
            spriteGameObject = rootTrans.Find("BackgroundPressedSprite").gameObject;
            BindSpriteRow(spriteGameObject, OnBackgroundPressedSpriteChanged);

            inputField = spriteGameObject.transform.Find("InputFiled").GetComponent<InputField>();
            inputField.readOnly = false;
            inputField.text = _horizontalScrollBarProxy.BackgroundPressedSpritePath;
            inputField.readOnly = true;

            //背景(不可用)精灵图路径
            spriteGameObject = rootTrans.Find("BackgroundDisabledSprite").gameObject;
            BindSpriteRow(spriteGameObject, OnBackgroundDisabledSpriteChanged);

            inputField = spriteGameObject.transform.Find("InputFiled").GetComponent<InputField>();
            inputField.readOnly = false;
            inputField.text = _horizontalScrollBarProxy.BackgroundDisabledSpritePath;
            inputField.readOnly = true;

            //Handler(norml常规)精灵图路径
            spriteGameObject = rootTrans.Find("HandlerNormalSprite").gameObject;
            // The handler, left button, right button and arrow rows below repeat the same
            // bind-then-display pattern, each with its own handler and path property.
            BindSpriteRow(spriteGameObject, OnHandlerNormalSpriteChanged);
            inputField = spriteGameObject.transform.Find("InputFiled").GetComponent<InputField>();
            inputField.readOnly = false;
            inputField.text = _horizontalScrollBarProxy.HandlerNormalSpritePath;
            inputField.readOnly = true;

            //Handler(highlight高亮)精灵图路径
            spriteGameObject = rootTrans.Find("HandlerHighlightedSprite").gameObject;
            BindSpriteRow(spriteGameObject, OnHandlerHighlightedSpriteChanged);
            inputField = spriteGameObject.transform.Find("InputFiled").GetComponent<InputField>();
            inputField.readOnly = false;
            inputField.text = _horizontalScrollBarProxy.HandlerHighlightedSpritePath;
            inputField.readOnly = true;

            //Handler(begingDrag拖拽#)精灵图路径
            spriteGameObject = rootTrans.Find("HandlerPressedSprite").gameObject;
            BindSpriteRow(spriteGameObject, OnHandlerPressedSpriteChanged);
            inputField = spriteGameObject.transform.Find("InputFiled").GetComponent<InputField>();
            inputField.readOnly = false;
            inputField.text = _horizontalScrollBarProxy.HandlerPressedSpritePath;
            inputField.readOnly = true;

            //Handler(不可用)精灵图路径
            spriteGameObject = rootTrans.Find("HandlerDisabledSprite").gameObject;
            BindSpriteRow(spriteGameObject, OnHandlerDisabledSpriteChanged);
            inputField = spriteGameObject.transform.Find("InputFiled").GetComponent<InputField>();
            inputField.readOnly = false;
            inputField.text = _horizontalScrollBarProxy.HandlerDisabledSpritePath;
            inputField.readOnly = true;

            //LeftButton(norml常规)精灵图路径
            spriteGameObject = rootTrans.Find("LeftButtonNormalSprite").gameObject;
            BindSpriteRow(spriteGameObject, OnLeftButtonNormalSpriteChanged);
            inputField = spriteGameObject.transform.Find("InputFiled").GetComponent<InputField>();
            inputField.readOnly = false;
            inputField.text = _horizontalScrollBarProxy.LeftButtonNormalSpritePath;
            inputField.readOnly = true;

            //LeftButton(highlight高亮)精灵图路径
            spriteGameObject = rootTrans.Find("LeftButtonHighlightedSprite").gameObject;
            BindSpriteRow(spriteGameObject, OnLeftButtonHighlightedSpriteChanged);
            inputField = spriteGameObject.transform.Find("InputFiled").GetComponent<InputField>();
            inputField.readOnly = false;
            inputField.text = _horizontalScrollBarProxy.LeftButtonHighlightedSpritePath;
            inputField.readOnly = true;

            //LeftButton(begingDrag拖拽)精灵图路径
            spriteGameObject = rootTrans.Find("LeftButtonPressedSprite").gameObject;
            BindSpriteRow(spriteGameObject, OnLeftButtonPressedSpriteChanged);
            inputField = spriteGameObject.transform.Find("InputFiled").GetComponent<InputField>();
            inputField.readOnly = false;
            // The pressed-state path properties for both buttons are spelled
            // LeftButtonrPressedSpritePath and RightButtonrPressedSpritePath, and their handlers
            // write to the same names.
            inputField.text = _horizontalScrollBarProxy.LeftButtonrPressedSpritePath;
            inputField.readOnly = true;

            //LeftButton(不可用)精灵图路径
            spriteGameObject = rootTrans.Find("LeftButtonDisabledSprite").gameObject;
            BindSpriteRow(spriteGameObject, OnLeftButtonDisabledSpriteChanged);
            inputField = spriteGameObject.transform.Find("InputFiled").GetComponent<InputField>();
            inputField.readOnly = false;
            inputField.text = _horizontalScrollBarProxy.LeftButtonDisabledSpritePath;
            inputField.readOnly = true;

            //RightButton(norml常规)精灵图路径
            spriteGameObject = rootTrans.Find("RightButtonNormalSprite").gameObject;
            BindSpriteRow(spriteGameObject, OnRightButtonNormalSpriteChanged);
            inputField = spriteGameObject.transform.Find("InputFiled").GetComponent<InputField>();
            inputField.readOnly = false;
            inputField.text = _horizontalScrollBarProxy.RightButtonNormalSpritePath;
            inputField.readOnly = true;

            //RightButton(highlight高亮)精灵图路径
            spriteGameObject = rootTrans.Find("RightButtonHighlightedSprite").gameObject;
            BindSpriteRow(spriteGameObject, OnRightButtonHighlightedSpriteChanged);
            inputField = spriteGameObject.transform.Find("InputFiled").GetComponent<InputField>();
            inputField.readOnly = false;
            inputField.text = _horizontalScrollBarProxy.RightButtonHighlightedSpritePath;
            inputField.readOnly = true;

            //RightButton(begingDrag#拖拽)精灵图路径
            spriteGameObject = rootTrans.Find("RightButtonPressedSprite").gameObject;
            BindSpriteRow(spriteGameObject, OnRightButtonPressedSpriteChanged);
            inputField = spriteGameObject.transform.Find("InputFiled").GetComponent<InputField>();
            inputField.readOnly = false;
            inputField.text = _horizontalScrollBarProxy.RightButtonrPressedSpritePath;
            inputField.readOnly = true;

            //RightButton(不可用)精灵图路径
            spriteGameObject = rootTrans.Find("RightButtonDisabledSprite").gameObject;
            BindSpriteRow(spriteGameObject, OnRightButtonDisabledSpriteChanged);
            inputField = spriteGameObject.transform.Find("InputFiled").GetComponent<InputField>();
            inputField.readOnly = false;
            inputField.text = _horizontalScrollBarProxy.RightButtonDisabledSpritePath;
            inputField.readOnly = true;

            //左箭头精灵图路径
            spriteGameObject = rootTrans.Find("LeftArrowSprite").gameObject;
            BindSpriteRow(spriteGameObject, OnLeftArrowSpriteChanged);
            inputField = spriteGameObject.transform.Find("InputFiled").GetComponent<InputField>();
            inputField.readOnly = false;
            inputField.text = _horizontalScrollBarProxy.LeftArrowSpritePath;
            inputField.readOnly = true;

            //右箭头精灵图路径
            spriteGameObject = rootTrans.Find("RightArrowSprite").gameObject;
            BindSpriteRow(spriteGameObject, OnRightArrowSpriteChanged);
            inputField = spriteGameObject.transform.Find("InputFiled").GetComponent<InputField>();
            inputField.readOnly = false;
            inputField.text = _horizontalScrollBarProxy.RightArrowSpritePath;
            inputField.readOnly = true;
        }

        /// <summary>
        /// Turns the field's text into a float and routes it to the property that belongs to that
        /// field.
        /// </summary>
        private void OnValueChanged(InputField inputField)
        {
            // Starts at 0, and no failing path below assigns anything else, so any text that
            // cannot be parsed leaves the result at 0.
            float value = 0;

            // An empty field, such as one just cleared, counts as 0.
            if (string.IsNullOrEmpty(inputField.text))
            {
                value = 0;
            }
            else
            {
                try
                {
                    // float.Parse uses the current culture and throws on text such as "-" or
                    // "1.2.3", which is then handled by the catch below.
                    value = float.Parse(inputField.text);
                }
                catch (Exception e)
                {
                    // A lone "-" typed at the start of a negative number fails to parse and
                    // reaches this branch, so the property is set to 0 until a digit follows, for
                    // example "-" gives 0 and "-5" gives -5.
                    if ('-' == inputField.text[0])
                    {
                    }
                    else
                    {
                        value = 0;
                    }
                }
            }


            // Matches by reference against the five stored fields. A field that matches none of
            // them changes nothing.
            if (_minScrollValueInputfield == inputField)
            {
                _horizontalScrollBarProxy.MinScrollValue = value;
            }
            else if (_maxScrollValueInputfield == inputField)
            {
                _horizontalScrollBarProxy.MaxScrollValue = value;
            }
            else if (_scrollValueInputfield == inputField)
            {
                _horizontalScrollBarProxy.ScrollValue = value;
            }
            else if (_pageSizeInputfield == inputField)
            {
                _horizontalScrollBarProxy.PageSize = value;
            }
            else if (_lineSizeInputfield == inputField)
            {
                _horizontalScrollBarProxy.LineSize = value;
            }
        }

        /// <summary>
        /// Called through the row's binder with the chosen path, which is stored as given. The
        /// seventeen handlers below follow the same pattern for their own properties.
        /// </summary>
        private void OnBackgroundNormalSpriteChanged(string path)
        {
            _horizontalScrollBarProxy.BackgroundNormalSpritePath = path;
        }

        private void OnBackgroundHighlightedSpriteChanged(string path)
        {
            _horizontalScrollBarProxy.BackgroundHighlightedSpritePath = path;
        }

        private void OnBackgroundPressedSpriteChanged(string path)
        {
            _horizontalScrollBarProxy.BackgroundPressedSpritePath = path;
        }

        private void OnBackgroundDisabledSpriteChanged(string path)
        {
            _horizontalScrollBarProxy.BackgroundDisabledSpritePath = path;
        }

        private void OnHandlerNormalSpriteChanged(string path)
        {
            _horizontalScrollBarProxy.HandlerNormalSpritePath = path;
        }

        private void OnHandlerHighlightedSpriteChanged(string path)
        {
            _horizontalScrollBarProxy.HandlerHighlightedSpritePath = path;
        }

        private void OnHandlerPressedSpriteChanged(string path)
        {
            _horizontalScrollBarProxy.HandlerPressedSpritePath = path;
        }

        private void OnHandlerDisabledSpriteChanged(string path)
        {
            _horizontalScrollBarProxy.HandlerDisabledSpritePath = path;
        }

        private void OnLeftButtonNormalSpriteChanged(string path)
        {
            _horizontalScrollBarProxy.LeftButtonNormalSpritePath = path;
        }

        private void OnLeftButtonHighlightedSpriteChanged(string path)
        {
            _horizontalScrollBarProxy.LeftButtonHighlightedSpritePath = path;
        }

        private void OnLeftButtonPressedSpriteChanged(string path)
        {
            _horizontalScrollBarProxy.LeftButtonrPressedSpritePath = path;
        }

        private void OnLeftButtonDisabledSpriteChanged(string path)
        {
            _horizontalScrollBarProxy.LeftButtonDisabledSpritePath = path;
        }

        private void OnRightButtonNormalSpriteChanged(string path)
        {
            _horizontalScrollBarProxy.RightButtonNormalSpritePath = path;
        }

        private void OnRightButtonHighlightedSpriteChanged(string path)
        {
            _horizontalScrollBarProxy.RightButtonHighlightedSpritePath = path;
        }

        private void OnRightButtonPressedSpriteChanged(string path)
        {
            _horizontalScrollBarProxy.RightButtonrPressedSpritePath = path;
        }

        private void OnRightButtonDisabledSpriteChanged(string path)
        {
            _horizontalScrollBarProxy.RightButtonDisabledSpritePath = path;
        }

        private void OnLeftArrowSpriteChanged(string path)
        {
            _horizontalScrollBarProxy.LeftArrowSpritePath = path;
        }

        private void OnRightArrowSpriteChanged(string path)
        {
            _horizontalScrollBarProxy.RightArrowSpritePath = path;
        }

        /// <summary>
        /// Each row keeps one binder across calls, and its OnBindEvent handler is removed before
        /// it is added, so opening the inspector again does not stack them.
        /// </summary>
        private void BindSpriteRow(GameObject go, Action<string> onChanged)
        {
            // Reuses a binder already on the row from an earlier showing and adds one only when
            // none exists.
            NAssetResBinder binder = go.GetComponent<NAssetResBinder>();
            if (binder == null)
            {
                binder = go.AddComponent<NAssetResBinder>();
            }
            // Points the binder at _3DpControl on every call, so a reused binder follows the
            // current target.
            binder.SetTarget(_3DpControl);
            // Removing before adding keeps one subscription, because removing a delegate that is
            // not subscribed has no effect; without this line, each showing would add another call
            // of the same handler.
            binder.OnBindEvent -= onChanged;
            binder.OnBindEvent += onChanged;
        }
    }
}
