/*
 * A floating panel that follows the tree row under the pointer and offers a focus button for it.
 * OnItemEnter records the row's id and RectTransform and shows the panel. Each frame, Update lines
 * the panel up with the bottom edge of that row, checks whether the mouse is over the panel, and
 * hides the panel once the pointer is on neither the row nor the panel. Clicking the button passes
 * the current row id to OnFocusAction.
 */
using UnityEngine;
using UnityEngine.UI;

namespace HierarchyPlugin.HierarchyPlugin
{
    public class VLTreeViewFocusPanel:MonoBehaviour
    {
        public System.Action<string> OnFocusAction;

        private RectTransform panelRectTrans;

        private string curTargetId;
        private RectTransform targetRect;
        private bool isPointerOnTargetRect;
        private bool isPointerOnPanel;

        private Camera uiCamera;

        private Button btnFocus;
        private void Awake()
        {
            // HidePanel deactivates this GameObject, so Update stops running while the panel is
            // hidden, and only a call to OnItemEnter brings it back.
            InitView();
            InitListener();
            HidePanel();
            panelRectTrans = this.gameObject.GetComponent<RectTransform>();
        }

        private void InitView()
        {
            Transform focus = this.transform.Find("FocusButton");
            if (focus)
            {
                btnFocus = focus.GetComponent<Button>();
            }
        }

        private void InitListener()
        {
            if (btnFocus)
            {
                btnFocus.onClick.AddListener(OnFocusClick);
            }
        }

		// Use this for initialization
		void Start ()
        {
            // The camera is looked up under the canvas tagged "MainCanvas"; if none is found,
            // uiCamera stays null, which RectangleContainsScreenPoint treats as a screen-space
            // overlay canvas.
            GameObject uiGO = GameObject.FindGameObjectWithTag("MainCanvas");
            if (uiGO)
            {
                Canvas uiCanvas = uiGO.GetComponent<Canvas>();
                if (uiCanvas)
                {
                    uiCamera = uiCanvas.GetComponentInChildren<Camera>();
                }
            }
		}
	
		// Update is called once per frame
		void Update () 
        {
            MoveToTargetPos();

            if (this.gameObject.activeSelf)
            {
                CheckisPointerOnPanel();
            }

            // Hiding is decided here rather than in OnItemExit, so a pointer that leaves the row
            // for the panel keeps the panel open as long as the panel check finds it inside.
            if (!isPointerOnTargetRect && !isPointerOnPanel)
            {
                HidePanel();
            }
        }

        public void OnFocusClick()
        {
            if (OnFocusAction != null)
            {
                OnFocusAction(curTargetId);
            }
        }

        public void OnItemEnter(string id, RectTransform itemRectTrans)
        {
            isPointerOnTargetRect = true;
            curTargetId = id;
            targetRect = itemRectTrans;
            ActivePanel(true);
        }

        /// <summary>
        /// Only the row flag is cleared; the panel stays until the next Update also finds the
        /// pointer off the panel.
        /// </summary>
        public void OnItemExit(string id)
        {
            isPointerOnTargetRect = false;
        }

        public void OnItemRelease(string id)
        {
            // Releasing any row other than the current target leaves the panel as it is.
            if (curTargetId == id)
            {
                HidePanel();
            }
        }

        private void ActivePanel(bool active)
        {
            this.gameObject.SetActive(active);
        }

        private void HidePanel()
        {
            curTargetId = string.Empty;
            // With targetRect cleared, MoveToTargetPos returns at once until another row is
            // entered.
            targetRect = null;
            ActivePanel(false);
        }
     
        private void MoveToTargetPos()
        {
            if (targetRect == null || targetRect.parent == null)
            {
                return;
            }
            // This is the row's bottom-left corner in its parent's space, which is then made a
            // world point. Example: localPosition (0,-40) with rect xMin -100 and yMin -10 gives
            // (-100,-50); only the y value is applied to the panel.
            Vector3 tempPos = new Vector3(targetRect.localPosition.x + targetRect.rect.xMin, targetRect.localPosition.y + targetRect.rect.yMin, targetRect.localPosition.z);
            tempPos = targetRect.parent.TransformPoint(tempPos);
            Vector3 newPos = panelRectTrans.position;
            newPos.y = tempPos.y;
            panelRectTrans.position = newPos;
        }

        private void CheckisPointerOnPanel()
        {
            // The test uses the raw mouse position against the panel rect, through the camera
            // found in Start.
            isPointerOnPanel = RectTransformUtility.RectangleContainsScreenPoint(panelRectTrans, Input.mousePosition, uiCamera);
        }
    }
}
