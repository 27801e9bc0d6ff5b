/*
 * Lets the user drag the AI model with the left mouse button through TransformCtrl and keeps the
 * model on screen. OnMouseDown starts a move and opens a mask dialog, and OnMouseUp ends it and
 * closes the mask. While the move flag is set and the button is held, Update moves the model and
 * repositions the speak, menu and question-mark dialogs so they follow it. Every frame, dragging
 * or not, IsInView tests the model against the AI camera's viewport, and ResetPosition pulls it
 * back inside the screen when it is outside. Start caches the target, camera and controller that
 * dragging needs.
 */
using EBookPlugin.Scripts.AI;
using EBookPlugin.Scripts.AI.Dlg;
using EBookPlugin.Scripts.TransformHandler;
using EBookWindow.Scripts;
using NDPluginsKit.UISystem;
using UnityEngine;
using CameraType = EBookWindow.Scripts.CameraType;

namespace EBookWindow
{
    [RequireComponent(typeof(TransformCtrl))]
    public class AIMove : MonoBehaviour
    {
        #region m_do
        Transform _target;
        Camera _camera;
        /// <summary>
        /// Margin in pixels: dragging pauses while the mouse is inside this band at any screen
        /// edge, and the same value insets the model when it is snapped back on screen.
        /// </summary>
        public float distance = 50;
        /// <summary>
        /// True only between OnMouseDown and OnMouseUp on this object's collider.
        /// </summary>
        bool canMove = false;
        TransformCtrl _transformCtrl;
        #endregion

        #region func
        void Start()
        {
            _target = transform;
            _camera = EBookCamera.Instance.Get(CameraType.AI);
            _transformCtrl = GetComponent<TransformCtrl>();
        }

        void OnMouseDown()
        {
            // If Start found no AI camera or controller, no drag starts and the mask stays closed.
            if (_target == null || _camera == null || _transformCtrl == null)
            {
                return;
            }

            _transformCtrl.StartMove(_camera, _target);
            canMove = true;

            FrameworkUIManager.GetInstance().OpenWnd<DlgAiMask>();
        }

        void OnMouseUp()
        {
            canMove = false;
            FrameworkUIManager.GetInstance().CloseWnd<DlgAiMask>();
        }


        void Update()
        {
            // Runs before the early returns, so off-screen correction happens even when not
            // dragging; only its repositioning side effect matters here.
            IsInView(transform.position); //判断AI模型是不是在视野内
            if (_target == null || _camera == null)
            {
                return;
            }

            if (canMove == false)
            {
                return;
            }

            if (Input.GetMouseButton(0))
            {
                // Example: with a width of 1920 and distance 50, a mouse x of 1890 exceeds 1870,
                // so this frame is skipped and the model stays where it is.
                if (Input.mousePosition.x < distance || Input.mousePosition.x > Screen.width - distance || Input.mousePosition.y < distance || Input.mousePosition.y > Screen.height - distance)
                {
                    return;
                }
                _transformCtrl.SetMove(_camera, _target);

                //AI说话框
                var dlgAISpeak = FrameworkUIManager.GetInstance().GetPDType<DlgAISpeak>();
                if (dlgAISpeak != null)
                {
                    dlgAISpeak.SetPosition();
                }

                //AI菜单框
                var dlgAIMenuWindow = FrameworkUIManager.GetInstance().GetPDType<DlgAIMenuWindow>();
                if (dlgAIMenuWindow != null)
                {
                    dlgAIMenuWindow.SetWindowPositionAtAIModel();
                }

                //疑问符号
                var dlgQuestionMark = FrameworkUIManager.GetInstance().GetPDType<DlgAIQuestionMark>();
                if (dlgQuestionMark != null)
                {
                    dlgQuestionMark.SetBgPositionBesideModel();
                }
            }
        }

        //返回AI模型是不是在视野范围内
        bool IsInView(Vector3 worldPos)
        {
            Camera camera = EBookCamera.Instance.Get(CameraType.AI);
            if (camera == null)
            {
                return false;
            }
            Transform camTransform = camera.transform;
            Vector3 viewPos = camera.WorldToViewportPoint(worldPos);
            Vector3 dir = (worldPos - camTransform.position).normalized;
            // A positive dot product requires the point to lie in front of the camera, and the
            // viewport x and y must also be within 0 to 1.
            float dot = Vector3.Dot(camTransform.forward, dir);//判断物体是否在相机前面 
            if (dot > 0 && viewPos.x >= 0 && viewPos.x <= 1 && viewPos.y >= 0 && viewPos.y <= 1)
            {
                return true;
            }
            ResetPosition(viewPos);
            return false;
        }

        void ResetPosition(Vector3 viewPos)
        {
            var camera = EBookCamera.Instance.Get(CameraType.AI);
            if (camera == null)
            {
                return;
            }
            // The z of viewPos is the depth from the camera, which this conversion keeps, so
            // ScreenToWorldPoint below returns the model to the same depth.
            Vector3 screenPos = camera.ViewportToScreenPoint(viewPos);
            if (screenPos.x < 0)
            {
                // Example: with a width of 1920 and distance 50, x = -30 becomes 50 and x = 2000
                // becomes 1870; y is set to 0 below the screen and to Screen.height minus distance
                // above it.
                screenPos.x = distance;
            }
            else if (screenPos.x > Screen.width)
            {
                screenPos.x = Screen.width - distance;
            }
            if (screenPos.y < 0)
            {
                screenPos.y = 0;
            }
            else if (screenPos.y > Screen.height)
            {
                screenPos.y = Screen.height - distance;
            }
            transform.position = camera.ScreenToWorldPoint(screenPos);
        }
        #endregion
    }
}
