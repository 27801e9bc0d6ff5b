/*
 * Shows a timed message. Awake caches the background, label, icon and layout, and adds the
 * position and size adaptor components if missing. ShowText activates the object and starts a
 * coroutine that sets the text, plays the in animation, waits, then plays the out animation. A
 * second ShowText during a run only swaps the text and duration, and Cancel stops the run early.
 * Properties that forward to cached components work only after Awake.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    [ExecuteInEditMode, DisallowMultipleComponent]
    public class Toast : MonoBehaviour
    {
        /// <summary>
        /// 默认显示时间
        /// </summary>
        private const float DefaultShowTime = 1.5f;

        /// <summary>
        /// 背景图片
        /// </summary>
        public Image Background;

        /// <summary>
        /// 显示内容文本
        /// </summary>
        public Text Label;

        /// <summary>
        /// 图片
        /// </summary>
        public Image Icon;

        /// <summary>
        /// 位置设置
        /// </summary>
        private ToastInternal.Alignment _verticalAlignment;

        /// <summary>
        /// The setter forwards to the position adaptor cached in Awake; before Awake that field is
        /// null and the setter throws.
        /// </summary>
        public ToastInternal.Alignment VerticalAlignment
        {
            get { return _verticalAlignment; }
            set
            {
                _verticalAlignment = value;
                _posAdaptor.SetAlignment(_verticalAlignment);
            }
        }

        private Vector2 _offset = Vector2.zero;

        public Vector2 Offset
        {
            get { return _offset; }
            set
            {
                _offset = value;
                _posAdaptor.SetOffset(_offset);
            }
        }

        /// <summary>
        /// In play mode the getter reads the layout cached in Awake, while in edit mode it looks
        /// the component up each time. Setting it enables or disables the layout group and the
        /// content size fitter together.
        /// </summary>
        public bool AutoLayout
        {
            get
            {
                if (Application.isPlaying)
                    return _layout.enabled;
                else
                    return gameObject.GetComponent<HorizontalLayoutGroup>().enabled;
            }
            set
            {
                gameObject.GetComponent<HorizontalLayoutGroup>().enabled = value;
                gameObject.GetComponent<ContentSizeFitter>().enabled = value;
            }
        }

        /// <summary>
        /// layout相关属性
        /// </summary>
        public RectOffset Padding
        {
            get { return _layout.padding; }
            set { _layout.padding = value; }
        }

        public Vector2 LabelMinSize
        {
            get { return new Vector2(_labelLayout.minWidth, _labelLayout.minHeight); }
            set
            {
                _labelLayout.minWidth = value.x;
                _labelLayout.minHeight = value.y;
            }
        }

        public ToastAnimator AnimRunner;

        private float _totalShowTime;

        private ToastInternal.PositionAdaptor _posAdaptor;
        private ToastInternal.SizeAdaptor _sizeAdaptor;
        private Coroutine _handle;
        private HorizontalLayoutGroup _layout;

        private LayoutElement _labelLayout;

        /// <summary>
        /// 显示内容
        /// </summary>
        public string Value
        {
            get { return Label.text; }
            set { Label.text = value; }
        }

        /// <summary>
        /// Expects children named "Text" and "Icon" and a HorizontalLayoutGroup on this object; the
        /// label also needs a LayoutElement for LabelMinSize. Both animations start as Type.None
        /// from the left.
        /// </summary>
        void Awake()
        {
            Background = transform.GetComponent<Image>();
            Label = transform.Find("Text").GetComponent<Text>();
            Icon = transform.Find("Icon").GetComponent<Image>();
            _layout = gameObject.GetComponent<HorizontalLayoutGroup>();

            _labelLayout = Label.GetComponent<LayoutElement>();

            _posAdaptor = gameObject.GetComponent<ToastInternal.PositionAdaptor>();
            if (_posAdaptor == null)
                _posAdaptor = gameObject.AddComponent<ToastInternal.PositionAdaptor>();
            _sizeAdaptor = gameObject.GetComponent<ToastInternal.SizeAdaptor>();
            if (_sizeAdaptor == null)
                _sizeAdaptor = gameObject.AddComponent<ToastInternal.SizeAdaptor>();

            AnimRunner = new ToastAnimator();
            AnimRunner.SetInAnim(ToastInternal.Type.None, ToastInternal.Direction.Left, gameObject);
            AnimRunner.SetOutAnim(ToastInternal.Type.None, ToastInternal.Direction.Left, gameObject);
        }

        /// <summary>
        /// If ShowText already ran before Start, the handle is set and the toast stays visible;
        /// otherwise it starts hidden.
        /// </summary>
        void Start()
        {
            if (_handle == null)
            {
                gameObject.SetActive(false);
            }
        }

        public void ShowText(string text, float time = DefaultShowTime,RectTransform attach = null)
        {
            // The object is activated first, since a coroutine cannot start on an inactive object.
            gameObject.SetActive(true);
            // Reparents only when a different attach target is given; a null attach keeps the
            // current parent.
            if (transform.parent != attach && attach != null)
            {
                transform.SetParent(attach);
            }
            // Also written while a run is in progress, and Runner compares against it each frame.
            // A second call therefore changes when the running toast ends without resetting
            // elapsed time: shown for 1.5, then called again after 1 second with 1.5, it ends 0.5
            // later.
            _totalShowTime = time;
            if (_handle == null)
            {
                _handle = StartCoroutine(Runner(text));
            }
            else
            {
                //因为提示消息应该是即时的,立刻显示
                Value = text;
            }
        }

        /// <summary>
        /// Does nothing if no run is active. Otherwise it stops the run, clears the handle so the
        /// next ShowText starts a new run, and plays the out animation.
        /// </summary>
        public void Cancel()
        {
            if (_handle != null)
            {
                StopCoroutine(_handle);
                _handle = null;
                AnimRunner.Out();
            }
        }

        IEnumerator Runner(string str)
        {
            float currTime = 0;
            Label.text = str;

            var frame = new WaitForEndOfFrame();

            AnimRunner.In();

            // Elapsed time sums Time.deltaTime after each end of frame. With a time of 0 or less
            // the loop is skipped, and the out animation follows the in animation at once.
            while (currTime < _totalShowTime)
            {
                yield return frame;
                currTime += Time.deltaTime;
            }

            AnimRunner.Out();
            // Clearing the handle lets the next ShowText start a new run instead of only replacing
            // the text.
            _handle = null;
        }
    }
}
