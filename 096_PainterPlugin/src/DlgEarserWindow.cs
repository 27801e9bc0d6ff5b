/*
 * Provides the eraser dialog, which drives the shared VLSurfacePaintMgr singleton in eraser mode.
 * OnEnter finds child controls by name and wires the size toggles, clear-all and close buttons.
 * Init then points the manager at a directory, loads the saved SurfacePaint.png if it exists, and
 * starts painting with the eraser on, the brush off and the current width. Each Update turns the
 * eraser on only while the pointer's topmost UI hit is the dialog's own root. ExitEarser saves to
 * the same directory, fires and drops the close callback, and clears the board. OnEnter must run
 * before Init, because Init uses the root object that OnEnter stores.
 */
using System;
using System.IO;
using NDPluginsKit.UISystem;
using VL.VREditor.Paint;
using VLPaint.VLCommon;
using PainterPlugin.Scripts;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace PainterPlugin {

	[UIResource("EBook/Earse","DlgEarseWindow")]
	public class DlgEarserWindow : FrameworkBaseDlg {

		private GameObject goDlgEarserWindow;
		private GameObject goEarserPanel;

		private string paintPngDir;
		/// <summary>
		/// Starts at small, matching the toolWidth default of 4, and is changed only by the size
		/// toggle handlers.
		/// </summary>
		private Size curSize = Size.small;
		/// <summary>
		/// Filled by InitCursorDict with one sprite per Size value, and read by SetCursor using
		/// curSize as the key.
		/// </summary>
		private Dictionary<Size,Sprite> cursorDict;
		private MoveControll moveControll;
		private bool isOndrag = false;

		private readonly float smallSize = 4f;
		private readonly float middleSize = 8f;
		private readonly float bigSize = 20f;

		/// <summary>
		/// Init applies this value, so before any toggle is used the eraser width is the small
		/// size, 4.
		/// </summary>
		private float toolWidth = 4f;

		private Toggle mTgoSmall;
		private Toggle mTgoMiddle;
		private Toggle mTgoBig;

		private Button mBtnClearAll;
		private Button mBtnReturn;
		private Button mBtnClose;

		private RectTransform mRectCursor;
		private CursorControll cursorControll;

		public  string paintPluginPath = "/ThirdPlugins/VLPaint/";
		private string paintFileName = "SurfacePaint.png";
		/// <summary>
		/// Prefix joined with a Size name, for example "EBook/Earse/EarseCursor/big", to form a
		/// Resources path.
		/// </summary>
		private string cursorPath = "EBook/Earse/EarseCursor/";

		public Action OpenPaintAction;
		public Action ClosePaintAction;

		private Vector3 positionOffset = new Vector3(0f,0f,4f);
		/// <summary>
		/// Reused by HoverObject for every raycast so a new query is not built each frame; it is
		/// rebuilt only if it is null.
		/// </summary>
		PointerEventData eventData = new PointerEventData(EventSystem.current);

		/// <summary>
		/// True from the end of Init until ExitEarser runs.
		/// </summary>
		public bool onEarser = false;

        public void Init(string paintPngDirPath)
        {
			paintPngDir = paintPngDirPath;
            VLSurfacePaintMgr.Instance.PositionOffset = positionOffset;
			// The existence check uses the full file path, but Load is given only the directory.
			if(File.Exists(paintPngDir+"/"+paintFileName))
			{
				VLSurfacePaintMgr.Instance.Load(paintPngDir);
			}
			// Init and StartPaint run whether or not a saved image was loaded.
			VLSurfacePaintMgr.Instance.Init();
			VLSurfacePaintMgr.Instance.StartPaint();
			// Sets an eraser-only mode: the eraser is enabled and the brush tool is disabled.
			VLSurfacePaintMgr.Instance.SetEraserEnable(true);
			VLSurfacePaintMgr.Instance.SetBrushToolEnable(false);
			VLSurfacePaintMgr.Instance.SetToolWidth(toolWidth);
            onEarser = true;
			// Moves the dialog to the first sibling position, so later siblings in the same parent
			// are drawn over it.
			goDlgEarserWindow.transform.SetAsFirstSibling();
        }

        /// <summary>
        /// Each control is looked up by child name; a control that is not found stays null and its
        /// listener is skipped by the checks below.
        /// </summary>
        public override void OnEnter()
        {
            base.OnEnter();
            
            FrameworkUIBind framworkUIBind = new FrameworkUIBind(transform);
            goDlgEarserWindow = base.gameObject;
            goEarserPanel = framworkUIBind.GetGameObject("EarsePanel");
            mTgoSmall = framworkUIBind.GetComponent<Toggle>("Small");
            mTgoMiddle = framworkUIBind.GetComponent<Toggle>("Middle");
            mTgoBig = framworkUIBind.GetComponent<Toggle>("Big");
            mBtnClearAll = framworkUIBind.GetComponent<Button>("ClearAll");
            mBtnReturn = framworkUIBind.GetComponent<Button>("Return");
            mBtnClose = framworkUIBind.GetComponent<Button>("Close");
            mRectCursor = framworkUIBind.GetComponent<RectTransform>("Cursor");

            if(mTgoSmall)
                mTgoSmall.onValueChanged.AddListener(OnClickTgoSmall);

            if (mTgoMiddle)
                mTgoMiddle.onValueChanged.AddListener(OnClickTgoMiddle);

            if (mTgoBig)
                mTgoBig.onValueChanged.AddListener(OnClickTgoBig);

            if (mBtnClearAll)
                mBtnClearAll.onClick.AddListener(OnClickBtnClearAll);

            if (mBtnReturn)
                mBtnReturn.onClick.AddListener(OnClickBtnReturn);

            if (mBtnClose)
                mBtnClose.onClick.AddListener(OnClickBtnClose);
        }

        /// <summary>
        /// Toggles report both on and off. Only the event that turns one on does anything, so when
        /// the selection moves from Small to Big, Small's off event is ignored and Big's on event
        /// sets the width to 20.
        /// </summary>
        public void OnClickTgoSmall(bool isOn)
        {
            if(isOn)
            {
                curSize = Size.small;
                toolWidth = smallSize;
                VLSurfacePaintMgr.Instance.SetToolWidth(toolWidth);
            }
        }

        public void OnClickTgoMiddle(bool isOn)
        {
            if (isOn)
            {
                curSize = Size.middle;
                toolWidth = middleSize;
                VLSurfacePaintMgr.Instance.SetToolWidth(toolWidth);
            }
        }

        public void OnClickTgoBig(bool isOn)
        {
            if (isOn)
            {
                curSize = Size.big;
                toolWidth = bigSize;
                VLSurfacePaintMgr.Instance.SetToolWidth(toolWidth);
            }
        }

        public void OnClickBtnClearAll()
        {
			VLSurfacePaintMgr.Instance.DestroyAllLines();
        }

        public void OnClickBtnReturn()
        {

        }

        /// <summary>
        /// Runs ExitEarser first, so the save, the close callback and the canvas clear happen
        /// before the dialog is hidden.
        /// </summary>
        public void OnClickBtnClose()
        {
            ExitEarser();
            goDlgEarserWindow.SetActive(false);
        }

        /// <summary>
        /// The eraser is on only when the topmost hit is the root object itself. Hovering a child
        /// control, another UI element or no UI at all (HoverObject returns null) turns it off for
        /// that frame.
        /// </summary>
        public override void Update()
        {
            if(HoverObject() != goDlgEarserWindow)
            {
                VLSurfacePaintMgr.Instance.SetEraserEnable(false);
                return;
            }
            VLSurfacePaintMgr.Instance.SetEraserEnable(true);
        }

        /// <summary>
        /// Raycasts all UI at the mouse position; EventSystem.RaycastAll sorts its results, so
        /// element 0 is the topmost hit, and null is returned when nothing is hit.
        /// </summary>
        public GameObject HoverObject()
        {
            if(eventData == null)
            {
                eventData = new PointerEventData(EventSystem.current);
            }
            eventData.position = new Vector2(Input.mousePosition.x,Input.mousePosition.y);
            List<RaycastResult> results = new List<RaycastResult>();
            EventSystem.current.RaycastAll(eventData,results);
            if(results.Count > 0)
            {
                return results[0].gameObject;
            }
            return null;
        }

        public override void OnExit()
        {
            base.OnExit();
        }

		/// <summary>
		/// Order: disable the eraser, save to the directory from the last Init, run the close
		/// callback, then clear the board only if the manager still has one.
		/// </summary>
		public void ExitEarser()
		{
            VLSurfacePaintMgr.Instance.SetEraserEnable(false);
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
            onEarser = false;
            // Both callbacks are dropped after use, so a caller has to assign them again for every
            // eraser session.
            ClosePaintAction = null;
            OpenPaintAction = null;
		}

        public void SetEarserPanel(bool isActive)
        {
            if(goEarserPanel)
                goEarserPanel.SetActive(isActive);
        }

        /// <summary>
        /// Uses activeSelf, so the result follows only the panel's own flag, even if the dialog
        /// root is inactive; it is false when the panel was not found.
        /// </summary>
        public bool GetEarserWindowStatus()
        {
            if(!goEarserPanel)
                return false;
            return goEarserPanel.activeSelf;
        }

        /// <summary>
        /// Needs InitCursorDict to have filled cursorDict and needs cursorControll to be set, since
        /// both are read without checks.
        /// </summary>
        private void SetCursor()
        {
            Sprite sprite = cursorDict[curSize];
            mRectCursor.gameObject.SetActive(true);
            cursorControll.SetSprite(sprite);
        }

        /// <summary>
        /// Adds one entry per Size value in declaration order. Resources.Load returns null when no
        /// sprite exists at a path, and that null is stored as the entry.
        /// </summary>
        private void InitCursorDict()
        {
            cursorDict = new Dictionary<Size,Sprite>();
            foreach(Size size in Enum.GetValues(typeof(Size)))
            {
                string spritePath = cursorPath + size.ToString();
                Debug.LogError(spritePath);
                Sprite sprite = Resources.Load<Sprite>(spritePath);
                cursorDict.Add(size,sprite);
            }
        }
    }
}
