/*
 * Builds the inspector panel for a vertical scroll bar control and keeps the control's settings in
 * step with it. OnInspectorGui takes the current target and the inspector's root transform and
 * passes both to InitHorizontalScrollBar. That method finds each row by child path, fills it from
 * the control, and hooks it up. Five numeric fields write back through OnValueChanged on every
 * edit. Eighteen sprite rows are read-only text boxes whose path changes come from a binder
 * attached by BindSpriteRow and land in one handler per sprite property. The build step and the
 * handlers share the target reference and the five numeric field references.
 */
using Autofac;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Common;
using Common._3dpControl;

namespace VerticalScrollBarControl
{
    [ControlEditorAttribute(typeof(VerticalScrollBarControl)), RegisterAttribute(typeof(IEditor), "VerticalScrollBarEditor", Singleton = true)]
    public class VerticalScrollBarEditor : Editor
    {
        /// <summary>
        /// Current target, reassigned on every OnInspectorGui call; every handler below writes to
        /// whatever it holds at that moment.
        /// </summary>
        VerticalScrollBarControl _verticallScrollBarProxy;
        VerticalScrollBar _verticalScrollBar;

        /// <summary>
        /// These five references are also the keys OnValueChanged compares against to tell which
        /// property an edit belongs to.
        /// </summary>
        InputField _minScrollValueInputfield;
        InputField _maxScrollValueInputfield;
        InputField _scrollValueInputfield;
        InputField _pageSizeInputfield;
        InputField _lineSizeInputfield;
        

        public override string ResPath
        {
            get { return "VerticalScrollBarInspector"; }
        }

        public override string BarTitle
        {
            // Title text for the inspector bar; it reads "vertical scroll bar".
            get { return "垂直滑动栏"; }
        }

        public override void OnInspectorGui()
        {
            base.OnInspectorGui();

            // The cast throws if the target is any other control type, so this editor must only be
            // given VerticalScrollBarControl targets.
            _verticallScrollBarProxy = (VerticalScrollBarControl)Target;

            // InspectorGameObject comes from the base class; every row lookup below is relative to
            // its transform.
            Transform content = InspectorGameObject.transform;

            InitHorizontalScrollBar(_verticallScrollBarProxy, content);
        }

        /// <summary>
        /// Numeric values are read from the parameter and sprite paths from the
        /// _verticallScrollBarProxy field; they agree because OnInspectorGui passes that field in.
        /// </summary>
        void InitHorizontalScrollBar(VerticalScrollBarControl verticallScrollBarProxy, Transform rootTrans)
        {
            // Each lookup path must exist under the inspector root: Find returns null for a
            // missing child, and the chained GetComponent call then throws, which stops the rest
            // of the build.
            _minScrollValueInputfield = rootTrans.Find("MinScrollValue/Value").GetComponent<InputField>();
            // The field is filled before its listener is added, so this initial fill is not passed
            // back to the proxy through that listener.
            _minScrollValueInputfield.text = verticallScrollBarProxy.MinScrollValue.ToString();
            // The lambda ignores the new text and passes the field itself, which lets one handler
            // serve all five numeric rows.
            _minScrollValueInputfield.onValueChanged.AddListener(x => OnValueChanged(_minScrollValueInputfield));

            _maxScrollValueInputfield = rootTrans.Find("MaxScrollValue/Value").GetComponent<InputField>();
            _maxScrollValueInputfield.text = verticallScrollBarProxy.MaxScrollValue.ToString();
            _maxScrollValueInputfield.onValueChanged.AddListener(x => OnValueChanged(_maxScrollValueInputfield));

            _scrollValueInputfield = rootTrans.Find("ScrollValue/Value").GetComponent<InputField>();
            _scrollValueInputfield.text = verticallScrollBarProxy.ScrollValue.ToString();
            _scrollValueInputfield.onValueChanged.AddListener(x => OnValueChanged(_scrollValueInputfield));

            _pageSizeInputfield = rootTrans.Find("PageSize/Value").GetComponent<InputField>();
            _pageSizeInputfield.text = verticallScrollBarProxy.PageSize.ToString();
            _pageSizeInputfield.onValueChanged.AddListener(x => OnValueChanged(_pageSizeInputfield));

            _lineSizeInputfield = rootTrans.Find("LineSize/Value").GetComponent<InputField>();
            _lineSizeInputfield.text = verticallScrollBarProxy.LineSize.ToString();
            _lineSizeInputfield.onValueChanged.AddListener(x => OnValueChanged(_lineSizeInputfield));

            #region Background

            // Every sprite row follows the same steps: attach the binder with its handler, then
            // show the current path in the row's child named InputFiled, which must match that
            // exact spelling in the hierarchy.
            GameObject go = rootTrans.Find("BackgroundNormalSprite").gameObject;
            BindSpriteRow(go, OnBackgroundNormalSpriteChanged);
            var inputField = go.transform.Find("InputFiled").GetComponent<InputField>();
            // Read-only is lifted only while the current path is written and is restored right
            // after, so the user cannot type into the box and the path changes only through the
            // binder.
            inputField.readOnly = false;
            inputField.text = _verticallScrollBarProxy.BackgroundNormalSpritePath;
            inputField.readOnly = true;


            go = rootTrans.Find("BackgroundHighlightedSprite").gameObject;
            BindSpriteRow(go, OnBackgroundHighlightedSpriteChanged);
            inputField = go.transform.Find("InputFiled").GetComponent<InputField>();
            inputField.readOnly = false;
            inputField.text = _verticallScrollBarProxy.BackgroundHighlightedSpritePath;
            inputField.readOnly = true;

            go = rootTrans.Find("BackgroundPressedSprite").gameObject;
            BindSpriteRow(go, OnBackgroundPressedSpriteChanged);
            inputField = go.transform.Find("InputFiled").GetComponent<InputField>();
            inputField.readOnly = false;
            inputField.text = _verticallScrollBarProxy.BackgroundPressedSpritePath;
            inputField.readOnly = true;

            go = rootTrans.Find("BackgroundDisabledSprite").gameObject;
            BindSpriteRow(go, OnBackgroundDisabledSpriteChanged);
            inputField = go.transform.Find("InputFiled").GetComponent<InputField>();
            inputField.readOnly = false;
            inputField.text = _verticallScrollBarProxy.BackgroundDisabledSpritePath;
            inputField.readOnly = true;

            #endregion

            #region Handler

            go = rootTrans.Find("HandlerNormalSprite").gameObject;
            BindSpriteRow(go, OnHandlerNormalSpriteChanged);
            inputField = go.transform.Find("InputFiled").GetComponent<InputField>();
            inputField.readOnly = false;
            inputField.text = _verticallScrollBarProxy.HandlerNormalSpritePath;
            inputField.readOnly = true;

            go = rootTrans.Find("HandlerHighlightedSprite").gameObject;
            BindSpriteRow(go, OnHandlerHighlightedSpriteChanged);
            inputField = go.transform.Find("InputFiled").GetComponent<InputField>();
            inputField.readOnly = false;
            inputField.text = _verticallScrollBarProxy.HandlerHighlightedSpritePath;
            inputField.readOnly = true;

            go = rootTrans.Find("HandlerPressedSprite").gameObject;
            BindSpriteRow(go, OnHandlerPressedSpriteChanged);
            inputField = go.transform.Find("InputFiled").GetComponent<InputField>();
            inputField.readOnly = false;
            inputField.text = _verticallScrollBarProxy.HandlerPressedSpritePath;
            inputField.readOnly = true;

            go = rootTrans.Find("HandlerDisabledSprite").gameObject;
            BindSpriteRow(go, OnHandlerDisabledSpriteChanged);
            inputField = go.transform.Find("InputFiled").GetComponent<InputField>();
            inputField.readOnly = false;
            inputField.text = _verticallScrollBarProxy.HandlerDisabledSpritePath;
            inputField.readOnly = true;

            #endregion

            #region  Up button

            go = rootTrans.Find("UpButtonNormalSprite").gameObject;
            BindSpriteRow(go, OnUpButtonNormalSpriteChanged);
            inputField = go.transform.Find("InputFiled").GetComponent<InputField>();
            inputField.readOnly = false;
            inputField.text = _verticallScrollBarProxy.UpButtonNormalSpritePath;
            inputField.readOnly = true;

            go = rootTrans.Find("UpButtonHighlightedSprite").gameObject;
            BindSpriteRow(go, OnUpButtonHighlightedSpriteChanged);
            inputField = go.transform.Find("InputFiled").GetComponent<InputField>();
            inputField.readOnly = false;
            inputField.text = _verticallScrollBarProxy.UpButtonHighlightedSpritePath;
            inputField.readOnly = true;

            go = rootTrans.Find("UpButtonPressedSprite").gameObject;
            BindSpriteRow(go, OnUpButtonPressedSpriteChanged);
            inputField = go.transform.Find("InputFiled").GetComponent<InputField>();
            inputField.readOnly = false;
            // The property name carries an extra r and must be used as spelled; the down button's
            // pressed row below uses the same spelling.
            inputField.text = _verticallScrollBarProxy.UpButtonrPressedSpritePath;
            inputField.readOnly = true;

            go = rootTrans.Find("UpButtonDisabledSprite").gameObject;
            BindSpriteRow(go, OnUpButtonDisabledSpriteChanged);
            inputField = go.transform.Find("InputFiled").GetComponent<InputField>();
            inputField.readOnly = false;
            inputField.text = _verticallScrollBarProxy.UpButtonDisabledSpritePath;
            inputField.readOnly = true;

            #endregion

            #region  Dwon button

            go = rootTrans.Find("DownButtonNormalSprite").gameObject;
            BindSpriteRow(go, OnDownButtonNormalSpriteChanged);
            inputField = go.transform.Find("InputFiled").GetComponent<InputField>();
            inputField.readOnly = false;
            inputField.text = _verticallScrollBarProxy.DownButtonNormalSpritePath;
            inputField.readOnly = true;

            go = rootTrans.Find("DownButtonHighlightedSprite").gameObject;
            BindSpriteRow(go, OnDownButtonHighlightedSpriteChanged);
            inputField = go.transform.Find("InputFiled").GetComponent<InputField>();
            inputField.readOnly = false;
            inputField.text = _verticallScrollBarProxy.DownButtonHighlightedSpritePath;
            inputField.readOnly = true;

            go = rootTrans.Find("DownButtonPressedSprite").gameObject;
            BindSpriteRow(go, OnDownButtonPressedSpriteChanged);
            inputField = go.transform.Find("InputFiled").GetComponent<InputField>();
            inputField.readOnly = false;
            inputField.text = _verticallScrollBarProxy.DownButtonrPressedSpritePath;
            inputField.readOnly = true;

            go = rootTrans.Find("DownButtonDisabledSprite").gameObject;
            BindSpriteRow(go, OnDownButtonDisabledSpriteChanged);
            inputField = go.transform.Find("InputFiled").GetComponent<InputField>();
            inputField.readOnly = false;
            inputField.text = _verticallScrollBarProxy.DownButtonDisabledSpritePath;
            inputField.readOnly = true;

            #endregion


            #region Arrow

            // The arrow rows have one sprite each, unlike the four state sprites of the
            // background, handler and button groups.
            go = rootTrans.Find("UpArrowSprite").gameObject;
            BindSpriteRow(go, OnUpArrowSpriteChanged);
            inputField = go.transform.Find("InputFiled").GetComponent<InputField>();
            inputField.readOnly = false;
            inputField.text = _verticallScrollBarProxy.UpArrowSpritePath;
            inputField.readOnly = true;

            go = rootTrans.Find("DownArrowSprite").gameObject;
            BindSpriteRow(go, OnDownArrowSpriteChanged);
            inputField = go.transform.Find("InputFiled").GetComponent<InputField>();
            inputField.readOnly = false;
            inputField.text = _verticallScrollBarProxy.DownArrowSpritePath;
            inputField.readOnly = true;

            #endregion
        }

        #region Event

        /// <summary>
        /// Runs on every change to the text, since onValueChanged fires per keystroke, so partial
        /// input is written to the proxy while it is being typed.
        /// </summary>
        void OnValueChanged(InputField inputField)
        {
            // Any text that cannot be parsed ends at 0: empty text takes the first branch, and
            // both catch branches leave value at 0. For example "-2.5" gives -2.5, while "-" alone
            // or "abc" gives 0 until the text becomes a number.
            float value = 0.0f;
            if (string.IsNullOrEmpty(inputField.text))
            {
                value = 0.0f;
            }
            else 
            {
                try
                {
                    // float.Parse uses the current culture's number format, so the accepted
                    // decimal separator depends on the machine's settings.
                    value = float.Parse(inputField.text);
                }
                catch
                {
                    if ('-' == inputField.text[0]) { }
                    else 
                    {
                        value = 0.0f;   
                    }
                }
            }

            // Matching is by object reference against the stored fields; an input field that is
            // none of the five changes nothing.
            if (_minScrollValueInputfield == inputField)
            {
                _verticallScrollBarProxy.MinScrollValue = value;
            }
            else if (_maxScrollValueInputfield == inputField)
            {
                _verticallScrollBarProxy.MaxScrollValue = value;
            }
            else if (_scrollValueInputfield == inputField)
            {
                _verticallScrollBarProxy.ScrollValue = value;
            }
            else if (_pageSizeInputfield == inputField)
            {
                _verticallScrollBarProxy.PageSize = value;
            }
            else if (_lineSizeInputfield == inputField)
            {
                _verticallScrollBarProxy.LineSize = value;
            }
        }

        /// <summary>
        /// Each sprite handler receives a path from its row's binder and stores it unchanged on the
        /// matching proxy property, with no check for null or empty paths.
        /// </summary>
        void OnBackgroundNormalSpriteChanged(string path)
        {
            _verticallScrollBarProxy.BackgroundNormalSpritePath = path;
        }

        void OnBackgroundHighlightedSpriteChanged(string path)
        {
            _verticallScrollBarProxy.BackgroundHighlightedSpritePath = path;
        }

        void OnBackgroundPressedSpriteChanged(string path)
        {
            _verticallScrollBarProxy.BackgroundPressedSpritePath = path;
        }

        void OnBackgroundDisabledSpriteChanged(string path)
        {
            _verticallScrollBarProxy.BackgroundDisabledSpritePath = path;
        }

        void OnHandlerNormalSpriteChanged(string path)
        {
            _verticallScrollBarProxy.HandlerNormalSpritePath = path;
        }

        void OnHandlerHighlightedSpriteChanged(string path)
        {
            _verticallScrollBarProxy.HandlerHighlightedSpritePath = path;
        }

        void OnHandlerPressedSpriteChanged(string path)
        {
            _verticallScrollBarProxy.HandlerPressedSpritePath = path;
        }

        void OnHandlerDisabledSpriteChanged(string path)
        {
            _verticallScrollBarProxy.HandlerDisabledSpritePath = path;
        }

        void OnUpButtonNormalSpriteChanged(string path)
        {
            _verticallScrollBarProxy.UpButtonNormalSpritePath = path;
        }

        void OnUpButtonHighlightedSpriteChanged(string path)
        {
            _verticallScrollBarProxy.UpButtonHighlightedSpritePath = path;
        }

        void OnUpButtonPressedSpriteChanged(string path)
        {
            _verticallScrollBarProxy.UpButtonrPressedSpritePath = path;
        }

        void OnUpButtonDisabledSpriteChanged(string path)
        {
            _verticallScrollBarProxy.UpButtonDisabledSpritePath = path;
        }

        void OnDownButtonNormalSpriteChanged(string path)
        {
            _verticallScrollBarProxy.DownButtonNormalSpritePath = path;
        }

        void OnDownButtonHighlightedSpriteChanged(string path)
        {
            _verticallScrollBarProxy.DownButtonHighlightedSpritePath = path;
        }

        void OnDownButtonPressedSpriteChanged(string path)
        {
            _verticallScrollBarProxy.DownButtonrPressedSpritePath = path;
        }

        void OnDownButtonDisabledSpriteChanged(string path)
        {
            _verticallScrollBarProxy.DownButtonDisabledSpritePath = path;
        }

        void OnUpArrowSpriteChanged(string path)
        {
            _verticallScrollBarProxy.UpArrowSpritePath = path;
        }

        void OnDownArrowSpriteChanged(string path)
        {
            _verticallScrollBarProxy.DownArrowSpritePath = path;
        }

        #endregion

        /// <summary>
        /// Each row keeps one binder across builds, and its OnBindEvent handler is removed before
        /// it is added, so building the inspector again does not stack them.
        /// </summary>
        void BindSpriteRow(GameObject go, System.Action<string> onChanged)
        {
            // An existing binder on the row is reused, so a later build does not add a second
            // component.
            NAssetsDatabase.Control.NAssetResBinder binder = go.GetComponent<NAssetsDatabase.Control.NAssetResBinder>();
            if (binder == null)
            {
                binder = go.AddComponent<NAssetsDatabase.Control.NAssetResBinder>();
            }
            // _3DpControl comes from the base class; the target is set again on each build, so a
            // reused binder follows the current control.
            binder.SetTarget(_3DpControl);
            // Removing a delegate that was never added does nothing, and delegates made from the
            // same method on the same instance compare equal, so this pair leaves one copy of the
            // handler.
            binder.OnBindEvent -= onChanged;
            binder.OnBindEvent += onChanged;
        }
    }
}
