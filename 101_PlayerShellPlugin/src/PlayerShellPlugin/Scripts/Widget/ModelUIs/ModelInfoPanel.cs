/*
 * Runs the model info widget: a draggable switch icon that opens and closes an info panel, a
 * slider for the viewing distance, mouse or touch hints, and a reset button. InitShow binds the
 * children, loads the open and close icons, hooks the drag and click handlers and subscribes to
 * distance messages. Start then waits for the end of the frame, caches the laid-out sizes and
 * opens the panel. Dragging moves this object inside its parent, with clamping margins that depend
 * on whether the panel is open. The slider and the dispatcher keep each other in sync through
 * distance messages.
 */
using PlayerShellCommon.EventDispatcher;
using PlayerShellCommon.OperateControl;
using PlayerShellCommon.UIQuad.Tools;
using PlayerShellCommon.Utils;
using PlayerShellPlugin.Common;
using UnityEngine;
using UnityEngine.UI;

namespace PlayerShellPlugin.Scripts.Widget.ModelUIs
{
    public class ModelInfoPanel:MonoBehaviour
    {
        //当前的可拖拽按钮
        private RectTransform _current;

        /// <summary>
        /// Same child as _moveButton; its size and its position relative to the info panel feed the
        /// drag margins.
        /// </summary>
        [TransformSearch("switchIcon", "UnityEngine.RectTransform")]
        private RectTransform _moveIcon;

        [TransformSearch("switchIcon", "UnityEngine.UI.Button")]
        private Button _moveButton;

        /// <summary>
        /// Its anchoredPosition minus the icon's is the offset that decides which side of the icon
        /// the panel occupies.
        /// </summary>
        [TransformSearch("Panel", "UnityEngine.RectTransform")] private RectTransform _infoPanel;

        //模型缩放滑动条
        [TransformSearch("Panel/Slider", "UnityEngine.UI.Slider")]
        private Slider _objScaleSlider;

        //鼠标相关提示信息
        [TransformSearch("Panel/mouseInfoPanel", "UnityEngine.Transform")]
        private Transform _mouseInfoPanel;

        [TransformSearch("Panel/mouseInfoPanel/360Text", "UnityEngine.UI.Text")]
        private Text _mouse360Text;

        [TransformSearch("Panel/mouseInfoPanel/panorama", "UnityEngine.UI.Text")]
        private Text _mousePanorama;

        [TransformSearch("Panel/mouseInfoPanel/panoramaText", "UnityEngine.UI.Text")]
        private Text _mousePanoramaText;

        //触屏相关提示信息
        [TransformSearch("Panel/fingerInfoPanel", "UnityEngine.Transform")]
        private Transform _fingerInfoPanel;

        [TransformSearch("Panel/fingerInfoPanel/360Text", "UnityEngine.UI.Text")]
        private Text _finger360Text;

        [TransformSearch("Panel/fingerInfoPanel/panorama", "UnityEngine.UI.Text")]
        private Text _fingerPanorama;

        [TransformSearch("Panel/fingerInfoPanel/panoramaText", "UnityEngine.UI.Text")]
        private Text _fingerPanoramaText;

        //复位按钮
        [TransformSearch("Panel/Button", "UnityEngine.UI.Button")]
        private Button _resetButton;

        [TransformSearch("Panel/Button/Text", "UnityEngine.UI.Text")]
        private Text _resetButtonText;

        //可拖拽区域，播放器视窗窗体
        private RectTransform _dragarea;

        //面板是否开启
        private bool _isOpenPanel;

        //切换按钮拖拽状态
        private bool _isDraging;

        //拖拽区域
        private Rect _dragSize;

        //面板打开的情况下显示的图标
        private Sprite _switchOpenIcon;

        //面板关闭的情况下显示的图标
        private Sprite _switchCloseIcon;

        //可Move模型信息打开、关闭图标
        private int _switchIconWidth;

        private int _switchIconHeight;

        //模型信息面板宽高
        private int _infoPanelWidth;

        private int _infoPanelHeight;

        //记录拖拽是的偏移
        private Vector2 _offset;

        //面板初始距离
        private float _distanceInitValue;

        //面板最小值
        private float _distanceMinInitValue;

        //面板最大值
        private float _distanceMaxInitValue;

        public void InitShow(AssetBundleLoader loader,RectTransform canvasRectTrans)
        {
            // Fills the TransformSearch fields; everything after this reads them.
            UiBind.AutoSetField(this,transform);

            _isDraging = false;

            // _current is the object that moves while dragging; its parent _dragarea is the
            // rectangle that pointer positions are converted into.
            _current = GetComponent<RectTransform>();

            _dragarea = transform.parent.GetComponent<RectTransform>();

            #region 切换按钮通用UI
            // Each loaded asset is cast to Texture2D and wrapped in a sprite covering the whole
            // image with a centred pivot.
            var obj = loader.LoadFromUiAssetBundle("3d-icon-open.png", false);
            var texture2d = (Texture2D)obj;
            _switchOpenIcon = Sprite.Create(texture2d,new Rect(0, 0, texture2d.width, texture2d.height),new Vector2(0.5f,0.5f));

            obj = loader.LoadFromUiAssetBundle("3d-icon-close.png", false);
            texture2d = (Texture2D)obj;
            _switchCloseIcon = Sprite.Create(texture2d, new Rect(0, 0, texture2d.width, texture2d.height), new Vector2(0.5f, 0.5f));

            // These calls only hook events and set the starting state; the sizes the drag code
            // needs are cached later in RestOnStart.
            InitSwitchButton();

            InitInfoPanel();

            InitSlider();

            #endregion

            _resetButton.onClick.AddListener(OnRestClick);

            #region 语言

            // Texts come from the language configuration by key; the mouse and finger panorama
            // labels share the "mousepanorama" key.
            _mouse360Text.text = obtaro.Singleton<LanguageConfigMgr>.GetInstance().GetLanguageValue("mouse360");

            _mousePanorama.text = obtaro.Singleton<LanguageConfigMgr>.GetInstance().GetLanguageValue("mousepanorama");

            _mousePanoramaText.text = obtaro.Singleton<LanguageConfigMgr>.GetInstance().GetLanguageValue("mousewheel");

            _finger360Text.text = obtaro.Singleton<LanguageConfigMgr>.GetInstance().GetLanguageValue("fingerswipe");

            _fingerPanorama.text = obtaro.Singleton<LanguageConfigMgr>.GetInstance().GetLanguageValue("mousepanorama");

            _fingerPanoramaText.text = obtaro.Singleton<LanguageConfigMgr>.GetInstance().GetLanguageValue("fingerpinch");

            _resetButtonText.text = obtaro.Singleton<LanguageConfigMgr>.GetInstance().GetLanguageValue("initposition");
                
            #endregion

            //Mouse滚轮滑动触发事件([本次初始值,最小值,最大值])
            EventDispatcher.AddEventListener<float,float, float>(MessageField.INITSCROLLDISTANCE, InitSliderValue);

            //接受操作视角的通知
            EventDispatcher.AddEventListener<float>(MessageField.DISTANCECHANGE, OnModelControlDistance);
        }

        #region MoveButton
        /// <summary>
        /// Every handler is registered on the object returned by Get() for the button transform.
        /// The click toggles the panel, and the pointer and drag events move the widget.
        /// </summary>
        private void InitSwitchButton()
        {
            _moveButton.transform.Get().onClick.AddListener(OnSwitchClick);
            _moveButton.transform.Get().onPointerDown.AddListener(OnPointDown);
            _moveButton.transform.Get().onPointerUp.AddListener(OnPointUp);
            _moveButton.transform.Get().onBeginDrag.AddListener(OnBeginDrag);
            _moveButton.transform.Get().onEndDrag.AddListener(OnEndDrag);
            _moveButton.transform.Get().onDrag.AddListener(OnDrag);
        }

        private void OnSwitchClick()
        {
            // A click arriving while _isDraging is still set is taken as the end of a drag: the
            // flag is cleared and the panel keeps its state.
            if (_isDraging)
            {
                _isDraging = false;
            }
            else
            {
                _isOpenPanel = !_isOpenPanel;
                // While open the button shows the close icon, while closed the open icon.
                _moveButton.image.sprite = _isOpenPanel ? _switchCloseIcon : _switchOpenIcon;
                _infoPanel.gameObject.SetActive(_isOpenPanel);
                if (_isOpenPanel)
                {
                    // Only opening needs this check, since the opened panel may cross the drag
                    // bounds at the icon's current spot.
                    ResetOpenBoundPosition();
                }
            }
        }

        #region OnDrag

        /// <summary>
        /// When opening, flips the panel to the other side of the icon on any axis where it would
        /// cross the drag bounds, keeping its distance from the icon. With the icon at x 30, the
        /// panel at x -170 (distance 200) and the left check true, x becomes 30 + 200 = 230. The
        /// right and top checks run after the left and bottom ones, so they decide when both sides
        /// overflow.
        /// </summary>
        private void ResetOpenBoundPosition()
        {
            var curP = _current.anchoredPosition;
            var infoP = _infoPanel.anchoredPosition;
            var moveiconP = _moveIcon.anchoredPosition;
            var pValue = infoP - moveiconP;
            var x=infoP.x;
            var y=infoP.y;
            if (curP.x - (int)Mathf.Abs(pValue.x) - _infoPanelWidth / 2 < _dragSize.xMin - _dragSize.width / 2)
            {
                x = moveiconP.x + (int)Mathf.Abs(pValue.x);
            }
            if (curP.x + (int)Mathf.Abs(pValue.x) + _infoPanelWidth / 2 > _dragSize.xMin + _dragSize.width / 2)
            {
                x = moveiconP.x - (int)Mathf.Abs(pValue.x);
            }
            if (curP.y - (int)Mathf.Abs(pValue.y) - _infoPanelHeight / 2 < _dragSize.yMax - _dragSize.height / 2)
            {
                y = moveiconP.y + (int)Mathf.Abs(pValue.y);
            }
            if (curP.y + (int)Mathf.Abs(pValue.y) + _infoPanelHeight / 2 > _dragSize.yMax + _dragSize.height / 2)
            {
                y = moveiconP.y - (int)Mathf.Abs(pValue.y);
            }

            _infoPanel.anchoredPosition = new Vector2(x, y);
        }

        private void OnPointDown(UnityEngine.EventSystems.PointerEventData eventData)
        {
            //触点在屏幕上的位置
            var targetPos = eventData.position;
            Vector2 localPos;
            //得到有图片那个物体的坐标系，并返回触点相对于该坐标系的位置
            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(_dragarea, targetPos, null, out localPos))
            {
                // Keeps the gap between the widget and the pointer so a drag does not snap the
                // widget under the pointer; the null camera is the form used for a screen-space
                // overlay canvas.
                _offset = _current.anchoredPosition - localPos;
            }
        }

        private void OnPointUp(UnityEngine.EventSystems.PointerEventData eventData)
        {
            // Cleared so that a drag without a fresh press starts from the raw pointer position.
            _offset = Vector2.zero;
        }

        private void OnBeginDrag(UnityEngine.EventSystems.PointerEventData eventData)
        {
            // Set so that a click which still arrives during the drag does not toggle the panel.
            _isDraging = true;
        }

        private void OnEndDrag(UnityEngine.EventSystems.PointerEventData eventData)
        {
            _isDraging = false;
        }

        private void OnDrag(UnityEngine.EventSystems.PointerEventData eventData)
        {
            // An open panel widens the margins, so the clamping differs by state.
            if (_isOpenPanel)
            {
                OnOpenDraging(eventData);
            }
            else
            {
                OnCloseDraging(eventData);
            }
        }

        #region OnOpenDraging

        /// <summary>
        /// 拖拽状态下新的位置改变UI
        /// </summary>
        /// <param name="eventData"></param>
        private void OnOpenDraging(UnityEngine.EventSystems.PointerEventData eventData)
        {
            Vector2 localPos;
            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(_dragarea, eventData.position, null, out localPos))
            {
                var currentP = localPos + _offset;

                var infoP = _infoPanel.anchoredPosition;
                var moveiconP = _moveIcon.anchoredPosition;
                var pValue = infoP - moveiconP;

                // Clamps so that both the icon and the open panel stay inside the drag area before
                // the move is applied.
                OpenBoundPosition(pValue, ref currentP);

                _current.anchoredPosition = currentP;
            }
        }

        /// <summary>
        /// Builds per-side margins from dire, the panel's offset from the icon. On the side where
        /// the panel lies, the margin is the offset plus half the panel size; on the other side it
        /// is half the icon size. With dire.x -150, panel width 200 and icon width 40, left is 150
        /// + 100 = 250 and right is 20. The casts drop fractions of the offset.
        /// </summary>
        private void OpenBoundPosition(Vector2 dire, ref Vector2 currentPosition)
        {
            int leftMargin = dire.x < 0 ? (int)Mathf.Abs(dire.x) + _infoPanelWidth / 2 : _switchIconWidth / 2;
            int rightMargin = dire.x < 0 ? _switchIconWidth / 2 : (int)Mathf.Abs(dire.x) + _infoPanelWidth / 2;
            int bottomMargin = dire.y < 0 ? (int)Mathf.Abs(dire.y) + _infoPanelHeight / 2 : _switchIconHeight / 2;
            int topMargin = dire.y < 0 ? _switchIconHeight / 2 : (int)Mathf.Abs(dire.y) + _infoPanelHeight / 2;
            CalculateBounds(leftMargin, rightMargin, bottomMargin, topMargin, ref currentPosition);
        }

        /// <summary>
        /// Clamps each axis between limits taken from the cached drag rectangle: left is
        /// _dragSize.xMin minus half its width, right is xMin plus half, and bottom and top use
        /// yMax the same way. With xMin -400 and width 800 the left limit is -800, so x -780 with
        /// left margin 50 (-830, at or below -800) becomes -750. The upper checks run second and
        /// win if the margins exceed the area.
        /// </summary>
        private void CalculateBounds(int leftMargin, int rightMargin, int bottomMargin, int topMargin, ref Vector2 currentPosition)
        {
            if (currentPosition.x - leftMargin <= _dragSize.xMin - _dragSize.width / 2)
            {
                currentPosition.x = _dragSize.xMin - _dragSize.width / 2 + leftMargin;
            }
            if (currentPosition.x + rightMargin >= _dragSize.xMin + _dragSize.width / 2)
            {
                currentPosition.x = _dragSize.xMin + _dragSize.width / 2 - rightMargin;
            }
            if (currentPosition.y - bottomMargin <= _dragSize.yMax - _dragSize.height / 2)
            {
                currentPosition.y = _dragSize.yMax - _dragSize.height / 2 + bottomMargin;
            }
            if (currentPosition.y + topMargin >= _dragSize.yMax + _dragSize.height / 2)
            {
                currentPosition.y = _dragSize.yMax + _dragSize.height / 2 - topMargin;
            }
        }

        #endregion

        #region OnCloseDraging
        private void OnCloseDraging(UnityEngine.EventSystems.PointerEventData eventData)
        {
            Vector2 localPos;
            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(_dragarea, eventData.position, null, out localPos))
            {
                var currentP = localPos + _offset;

                // With the panel closed only the icon must stay inside, so every margin is half
                // the icon size.
                int width = _switchIconWidth / 2;
                int height = _switchIconHeight / 2;
                CalculateBounds(width, width, height, height, ref currentP);

                _current.anchoredPosition = currentP;
            }
        }

        #endregion

        #endregion

        #endregion

        #region InfoPanel

        /// <summary>
        /// The panel starts hidden, and its own drag events reuse the icon's handlers so that
        /// dragging the panel moves the whole widget; RestOnStart opens it later.
        /// </summary>
        private void InitInfoPanel()
        {
            //全屏播放的时候不显示更多
            _isOpenPanel = false;
            _infoPanel.gameObject.SetActive(false);

            _infoPanel.transform.Get().onPointerDown.AddListener(OnPointDown);
            _infoPanel.transform.Get().onPointerUp.AddListener(OnPointUp);
            _infoPanel.transform.Get().onBeginDrag.AddListener(OnBeginDrag);
            _infoPanel.transform.Get().onEndDrag.AddListener(OnEndDrag);
            _infoPanel.transform.Get().onDrag.AddListener(OnDrag);
        }

        #endregion

        #region Slider
        private void InitSlider()
        {
            // Only pointer down and drag on the slider broadcast SCROLLWHELLDISTANCE, so setting
            // the slider from code never sends the message back.
            _objScaleSlider.transform.Get().onDrag.AddListener(eventData =>
            {
                EventDispatcher.TriggerEvent(MessageField.SCROLLWHELLDISTANCE, _objScaleSlider.value);
            });
            _objScaleSlider.transform.Get().onPointerDown.AddListener(eventData =>
            {
                EventDispatcher.TriggerEvent(MessageField.SCROLLWHELLDISTANCE, _objScaleSlider.value);
            });
        }

        #endregion

        #region 重置按钮

        private void OnRestClick()
        {
            // Returns to the distance last received by InitSliderValue, which is 0 if none has
            // arrived.
            _objScaleSlider.value = _distanceInitValue;
            EventDispatcher.TriggerEvent(MessageField.SCROLLWHELLDISTANCE, _objScaleSlider.value);
            // Only requests the rotation reset by message; no rotation is changed here.
            EventDispatcher.TriggerEvent(MessageField.RESTROTATION);
            ResetPanelPosition();
        }

        #endregion

        #region 左右两侧面板位置的修正
        //窗口大小无变化
        private void ResetPanelPosition()
        {
            // Does nothing if InitShow has not yet bound these objects.
            if (_current != null && _dragarea != null && _infoPanel != null)
            {

                // Places the icon left of the anchor by half its width plus a gap of 120 in full
                // screen or 22 otherwise, two thirds of the panel height up; with icon width 40
                // and panel height 300, full screen gives (-140, 200). The panel is then set to
                // minus half its width and half its height, using integer division.
                if ((GlobalValues.CurrentWindowInfo.playerWindowState == PlayerShellCommon.Data.PlayerWindowState.FullScreen))
                {
                    _current.anchoredPosition = new Vector2(-_switchIconWidth / 2 - 120, _infoPanelHeight * 2 / 3);
                }
                else
                {
                    _current.anchoredPosition = new Vector2(-_switchIconWidth / 2 - 22, _infoPanelHeight * 2 / 3);
                }
                var xMin = -_infoPanelWidth / 2;
                var yMax = _infoPanelHeight / 2;
                _infoPanel.anchoredPosition = new Vector2(xMin, yMax);
            }
        }
        #endregion

        #region
        /// <summary>
        /// Min and max are set before value so the new value is not clamped to the previous range;
        /// current is kept for the reset button.
        /// </summary>
        private void InitSliderValue(float current, float mini, float max)
        {
            _distanceInitValue = current;
            _distanceMinInitValue = mini;
            _distanceMaxInitValue = max;

            _objScaleSlider.minValue = _distanceMinInitValue;
            _objScaleSlider.maxValue = _distanceMaxInitValue;
            _objScaleSlider.value = _distanceInitValue;
        }

        private void OnModelControlDistance(float value)
        {
            // Skips values approximately equal to the slider's own; an assigned value is still
            // clamped to the slider's range.
            if (!Mathf.Approximately(_objScaleSlider.value, value))
            {
                _objScaleSlider.value = value;
            }
        }

        #endregion

        #region Reset
        /// <summary>
        /// Waits for the end of the first frame, then reads the drag area, icon and panel sizes and
        /// caches them as ints. The clamping and reset code use only these cached values.
        /// </summary>
        private System.Collections.IEnumerator RestOnStart()
        {
            yield return new UnityEngine.WaitForEndOfFrame();
            _dragSize = _dragarea.rect;

            _switchIconWidth = (int)_moveIcon.sizeDelta.x;
            _switchIconHeight = (int)_moveIcon.sizeDelta.y;
            _infoPanelWidth = (int)_infoPanel.sizeDelta.x;
            _infoPanelHeight = (int)_infoPanel.sizeDelta.y;

            ResetInfoPanel();
        }

        private void ResetInfoPanel()
        {
            _dragSize = _dragarea.rect;
            // Forces the panel open, so the widget appears open after startup even though
            // InitInfoPanel closed it.
            _isOpenPanel = true;
            _moveButton.image.sprite = _isOpenPanel ? _switchCloseIcon : _switchOpenIcon;
            _infoPanel.gameObject.SetActive(_isOpenPanel);

            ResetPanelPosition();

            // Exactly one hint group is shown: touch hints on a whiteboard device, mouse hints on
            // any other.
            _mouseInfoPanel.gameObject.SetActive(GlobalValues.PlayDevice != EPlayDevice.Whiteboard);
            _fingerInfoPanel.gameObject.SetActive(GlobalValues.PlayDevice == EPlayDevice.Whiteboard);
        }

        #endregion

        private void Start()
        {
            // ModelControlPanel calls InitShow right after AddComponent, so Start and this
            // coroutine run after the fields are bound.
            StartCoroutine(RestOnStart());
        }

        void OnDestroy()
        {
            // Removes both listeners added in InitShow with matching type arguments, so the
            // dispatcher keeps no handlers of this destroyed component.
            EventDispatcher.RemoveEventListener<float, float, float>(MessageField.INITSCROLLDISTANCE,
                InitSliderValue);

            EventDispatcher.RemoveEventListener<float>(MessageField.DISTANCECHANGE, OnModelControlDistance);
        }
    }
}
