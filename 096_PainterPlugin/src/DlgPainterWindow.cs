/*
 * Provides the painting dialog, which drives the shared VLSurfacePaintMgr singleton in brush mode
 * and has two views: the full PainterWindow and a collapsed SmallIcon. OnEnter binds six colour
 * toggles, three width toggles and four buttons by child name. Init loads any saved
 * SurfacePaint.png from the given directory and starts painting with the brush on, the eraser off
 * and the current colour and width. Each Update enables the brush only while the topmost UI hit
 * under the pointer is the dialog root. Both close buttons go through ExitPaint, which saves and
 * then clears the canvas. OnEnter must run before Init, because Init uses the root object that
 * OnEnter stores.
 */
using System;
using System.IO;
using VL.VREditor.Paint;
using VLPaint.VLCommon;
using NDPluginsKit.UISystem;
using PainterPlugin.Scripts;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace PainterPlugin {

	[UIResource("EBook/Painter","DlgPainterWindow")]
	public class DlgPainterWindow : FrameworkBaseDlg {

		/// <summary>
		/// Given to the manager as its PositionOffset in InitPaint; the eraser dialog passes the
		/// same value.
		/// </summary>
		private Vector3 positionOffset = new Vector3(0f,0f,4f);

		public  string paintPluginPath = "/ThirdPlugins/VLPaint/";
		private string paintFileName = "SurfacePaint.png";

		private GameObject goDlgPainterWindow;
		private GameObject goSmallIcon;
		private GameObject goPainterWindow;

		private Color paintColor = Color.red;

		/// <summary>
		/// Default width 2 matches the Small toggle, so the first session paints thin lines until
		/// another width is chosen.
		/// </summary>
		private float toolWidth = 2f;
		/// <summary>
		/// Applied to the selected colour toggle: its x and y grow by 10% and z stays unchanged.
		/// </summary>
		private Vector3 scale = new Vector3(1.1f,1.1f,1f);
		/// <summary>
		/// Channels are written as 0–255 values divided by 255; the three-argument Color
		/// constructor sets alpha to 1.
		/// </summary>
		private Color violet = new Color(227f/255f,133f/255f,230f/255f);

		private RectTransform mTfDlg;
		/// <summary>
		/// Set through SetUICamera and used by OutAreaClickDetect when it tests screen points
		/// against rectangles.
		/// </summary>
		private Camera UICamera;
		private MoveControll moveControll; 

		private Toggle mTgoViolet;
		private Toggle mTgoRed;
		private Toggle mTgoBlue;
		private Toggle mTgoGreen;
		private Toggle mTgoGray;
		private Toggle mTgoYellow;

		private Toggle mTgoSmall;
		private Toggle mTgoMiddle;
		private Toggle mTgoBig;

		private Button mBtnClose;
		private Button mBtnToSmall;
		private Button mBtnToWindow;
		private Button mBtnSmallIconClose;

		/// <summary>
		/// Reused by HoverObject and rebuilt only if it is null.
		/// </summary>
		private PointerEventData hoverData = new PointerEventData(EventSystem.current);

		public Action OpenPaintAction;
		public Action ClosePaintAction;

		private string paintPngDir;
		private Sprite sprite;

		/// <summary>
		/// True from InitPaint until ExitPaint.
		/// </summary>
		public bool onPaint = false;

        public void Init(string paintPngDirPath)
        {	
			paintPngDir = paintPngDirPath;
			InitPaint();
			goDlgPainterWindow.transform.SetAsFirstSibling();
        }

		/// <summary>
		/// ExitPaint does not reset paintColor or toolWidth, so these calls reapply the last chosen
		/// colour and width when painting is reopened. The brush and eraser flags are set the
		/// opposite way from the eraser dialog.
		/// </summary>
		private void InitPaint()
		{
			VLSurfacePaintMgr.Instance.PositionOffset = positionOffset;
			// Checks for the full file path, but Load receives only the directory.
			if(File.Exists(paintPngDir+"/"+paintFileName))
			{
				VLSurfacePaintMgr.Instance.Load(paintPngDir);
			}
			VLSurfacePaintMgr.Instance.Init();
			VLSurfacePaintMgr.Instance.StartPaint();
			VLSurfacePaintMgr.Instance.SetBrushToolEnable(true);
			VLSurfacePaintMgr.Instance.SetEraserEnable(false);
			VLSurfacePaintMgr.Instance.SetToolColor(paintColor);
			VLSurfacePaintMgr.Instance.SetToolWidth(toolWidth);
            onPaint = true;
		}

		public void SetUICamera(Camera uicamera)
		{
			this.UICamera = uicamera;
		}

		/// <summary>
		/// Controls that are not found stay null and their listeners are skipped. PainterWindow
		/// must exist, though, because its RectTransform is read without a check.
		/// </summary>
		public override void OnEnter()
		{
			base.OnEnter();

			FrameworkUIBind framworkUIBind = new FrameworkUIBind(transform);
			goDlgPainterWindow = base.gameObject;
			goPainterWindow = framworkUIBind.GetGameObject("PainterWindow");
			goSmallIcon = framworkUIBind.GetGameObject("SmallIcon");
			MultiDictionary<Color,float,GameObject> dict = new MultiDictionary<Color,float,GameObject>();

			mTgoViolet = framworkUIBind.GetComponent<Toggle>("Violet");
			mTgoRed = framworkUIBind.GetComponent<Toggle>("Red");
			mTgoBlue = framworkUIBind.GetComponent<Toggle>("Blue");
			mTgoGreen = framworkUIBind.GetComponent<Toggle>("Green");
			mTgoGray = framworkUIBind.GetComponent<Toggle>("Gray");
			mTgoYellow = framworkUIBind.GetComponent<Toggle>("Yellow");
			mTgoSmall = framworkUIBind.GetComponent<Toggle>("Small");
			mTgoMiddle = framworkUIBind.GetComponent<Toggle>("Middle");
			mTgoBig = framworkUIBind.GetComponent<Toggle>("Big");
			mBtnClose = framworkUIBind.GetComponent<Button>("ClosePainterButton");
			mBtnToSmall = framworkUIBind.GetComponent<Button>("ToSmallButton");
			mBtnToWindow = framworkUIBind.GetComponent<Button>("ToWindowButton");
			mBtnSmallIconClose = framworkUIBind.GetComponent<Button>("SmallIconClose");

			mTfDlg = goPainterWindow.GetComponent<RectTransform>();

			if(mTgoViolet)
				mTgoViolet.onValueChanged.AddListener(OnToggleVioletClick);

			if(mTgoRed)
				mTgoRed.onValueChanged.AddListener(OnToggleRedClick);

			if(mTgoBlue)
				mTgoBlue.onValueChanged.AddListener(OnToggleBlueClick);

			if(mTgoGreen)
				mTgoGreen.onValueChanged.AddListener(OnToggleGreenClick);

			if(mTgoGray)
				mTgoGray.onValueChanged.AddListener(OnToggleGrayClick);

			if(mTgoYellow)
				mTgoYellow.onValueChanged.AddListener(OnToggleYellowClick);

			if(mTgoSmall)
				mTgoSmall.onValueChanged.AddListener(OnToggleSmallClick);

			if(mTgoMiddle)
				mTgoMiddle.onValueChanged.AddListener(OnToggleMiddleClick);

			if(mTgoBig)
				mTgoBig.onValueChanged.AddListener(OnToggleBigClick);

			if(mBtnClose)
				mBtnClose.onClick.AddListener(OnButtonCloseClick);

			if(mBtnToSmall)
				mBtnToSmall.onClick.AddListener(OnButtonToSmallClick);

			if(mBtnToWindow)
            {
				mBtnToWindow.onClick.AddListener(OnButtonToWindowClick);
			}

			if(mBtnSmallIconClose)
				mBtnSmallIconClose.onClick.AddListener(OnButtonSmallIconClick);
		}

        /// <summary>
        /// The on event enlarges this toggle and sets the colour; the off event only restores its
        /// scale. When the selection moves from Red to Violet, Red shrinks back to 1 and Violet
        /// grows and sets the violet colour.
        /// </summary>
        public void OnToggleVioletClick(bool isOn)
        {
            if (isOn)
            {
                mTgoViolet.transform.localScale = scale;
                paintColor = violet;
                VLSurfacePaintMgr.Instance.SetToolColor(paintColor);
            }
            else
            {
                mTgoViolet.transform.localScale = Vector3.one;
            }
        }

        public void OnToggleRedClick(bool isOn)
        {
            if(isOn)
            {
                mTgoRed.transform.localScale = scale;
                paintColor = Color.red;
                VLSurfacePaintMgr.Instance.SetToolColor(paintColor);
            }
            else
            {
                mTgoRed.transform.localScale = Vector3.one;
            }
        }

        public void OnToggleBlueClick(bool isOn)
        {
            if (isOn)
            {
                mTgoBlue.transform.localScale = scale;
                paintColor = Color.blue;
                VLSurfacePaintMgr.Instance.SetToolColor(paintColor);
            }
            else
            {
                mTgoBlue.transform.localScale = Vector3.one;
            }
        }

        public void OnToggleGreenClick(bool isOn)
        {
            if (isOn)
            {
                mTgoGreen.transform.localScale = scale;
                paintColor = Color.green;
                VLSurfacePaintMgr.Instance.SetToolColor(paintColor);
            }
            else
            {
                mTgoGreen.transform.localScale = Vector3.one;
            }
        }

        public void OnToggleGrayClick(bool isOn)
        {
            if (isOn)
            {
                mTgoGray.transform.localScale = scale;
                paintColor = Color.gray;
                VLSurfacePaintMgr.Instance.SetToolColor(paintColor);
            }
            else
            {
                mTgoGray.transform.localScale = Vector3.one;
            }
        }

        public void OnToggleYellowClick(bool isOn)
        {
            if (isOn)
            {
                mTgoYellow.transform.localScale = scale;
                paintColor = Color.yellow;
                VLSurfacePaintMgr.Instance.SetToolColor(paintColor);
            }
            else
            {
                mTgoYellow.transform.localScale = Vector3.one;
            }
        }

        /// <summary>
        /// Width toggles set 2, 4 and 8 for Small, Middle and Big; their off events do nothing.
        /// </summary>
        public void OnToggleSmallClick(bool isOn)
        {
            if(isOn)
            {
                toolWidth = 2f;
                VLSurfacePaintMgr.Instance.SetToolWidth(toolWidth);
            }
        }

        public void OnToggleMiddleClick(bool isOn)
        {
            if(isOn)
            {
                toolWidth = 4f;
                VLSurfacePaintMgr.Instance.SetToolWidth(toolWidth);
            }
        }

        public void OnToggleBigClick(bool isOn)
        {
            if(isOn)
            {
                toolWidth = 8f;
                VLSurfacePaintMgr.Instance.SetToolWidth(toolWidth);
            }
        }

        /// <summary>
        /// Runs ExitPaint before deactivating the root, so saving and callbacks run while the
        /// dialog still exists.
        /// </summary>
        public void OnButtonCloseClick()
        {
            ExitPaint();
            goDlgPainterWindow.SetActive(false);
        }

        /// <summary>
        /// Collapses to the icon by hiding the full window and showing SmallIcon; the icon's
        /// MoveControll is stored if the icon exists.
        /// </summary>
        public void OnButtonToSmallClick()
        {
            if(goSmallIcon)
                moveControll = goSmallIcon.GetComponent<MoveControll>();

			goPainterWindow.SetActive(false);
            goSmallIcon.SetActive(true);
        }

        /// <summary>
        /// Restores the full window and hides the icon, which reverses OnButtonToSmallClick.
        /// </summary>
        public void OnButtonToWindowClick()
        {
            if(goPainterWindow)
                moveControll = goSmallIcon.GetComponent<MoveControll>();

            goPainterWindow.SetActive(true);
            goSmallIcon.SetActive(false);
        }

        /// <summary>
        /// The icon's close button does the same as the main close button: it exits painting and
        /// hides the whole dialog.
        /// </summary>
        public void OnButtonSmallIconClick()
        {
            ExitPaint();
            goDlgPainterWindow.SetActive(false);
        }

        /// <summary>
        /// The brush is enabled only when the topmost hit is the dialog root, so it is off while
        /// the pointer is over a child control, another UI element or nothing.
        /// </summary>
        public override void Update()
        {
            if(HoverObject() != goDlgPainterWindow)
            {
                VLSurfacePaintMgr.Instance.SetBrushToolEnable(false);
                return;
            }
            VLSurfacePaintMgr.Instance.SetBrushToolEnable(true);
        }

        /// <summary>
        /// Element 0 is the topmost hit because EventSystem.RaycastAll returns its results sorted;
        /// null is returned when nothing is under the mouse.
        /// </summary>
        private GameObject HoverObject()
        {
            if(hoverData == null)
            {
                hoverData = new PointerEventData(EventSystem.current);
            }
            hoverData.position = new Vector2(Input.mousePosition.x,Input.mousePosition.y);
            System.Collections.Generic.List<RaycastResult> results = new System.Collections.Generic.List<RaycastResult>();
            EventSystem.current.RaycastAll(hoverData,results);
            if(results.Count > 0)
            {
                return results[0].gameObject;
            }
            return null;
        }

		/// <summary>
		/// Acts only on the frame the left mouse button goes down. A press inside neither the full
		/// window's rectangle nor the close button's rectangle, tested with UICamera, collapses the
		/// dialog to the icon.
		/// </summary>
		private void OutAreaClickDetect()
		{
			if (Input.GetMouseButtonDown(0))
			{
				bool containPositon = RectTransformUtility.RectangleContainsScreenPoint(goPainterWindow.GetComponent<RectTransform>(),Input.mousePosition,UICamera);

				bool closeContain = RectTransformUtility.RectangleContainsScreenPoint(mBtnClose.GetComponent<RectTransform>(), Input.mousePosition, UICamera);
				if (containPositon == false && closeContain==false)
				{
					OnButtonToSmallClick();
				}
			}
		}

        public override void OnExit()
        {
            base.OnExit();
        }

		/// <summary>
		/// Order: disable the brush, save to the directory from the last Init, run the close
		/// callback, then clear the board only if one exists. Both callbacks are then dropped, so
		/// callers must set them again each session.
		/// </summary>
		public void ExitPaint()
		{
			VLSurfacePaintMgr.Instance.SetBrushToolEnable(false);
			//画布保存
			VLSurfacePaintMgr.Instance.Save(paintPngDir);
            if(ClosePaintAction != null)
            {
                ClosePaintAction();
            }
			// 隐藏时清理画布
			if (VLSurfacePaintMgr.Instance.GetDrawingBoardGameObject())
			{
				VLSurfacePaintMgr.Instance.Clear();
			}
            onPaint = false;
            ClosePaintAction = null;
            OpenPaintAction = null;
		}

        /// <summary>
        /// Changes only the full window; the icon and the dialog root keep their state.
        /// </summary>
        public void SetPainterWindow(bool isActive)
        {
            if(goPainterWindow)
            {
                goPainterWindow.SetActive(isActive);
            }
        }

        /// <summary>
        /// Uses activeInHierarchy, so it returns false once the root is hidden by a close, even if
        /// PainterWindow's own flag is still on.
        /// </summary>
        public bool GetPainterWindowStatus()
        {
            if(!goPainterWindow)
                return false;
            return goPainterWindow.activeInHierarchy;
        }
    }
}
