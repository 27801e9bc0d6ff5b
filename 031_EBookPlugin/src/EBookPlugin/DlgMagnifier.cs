/*
 * Shows a magnifier that follows the mouse and displays a small patch of a camera's render
 * texture. OnEnter caches the RawImage, the dialog's own RectTransform and the canvas camera.
 * SetCamera attaches a GetCameraTexture component so that texture changes reach
 * OnCameraTextureChange. Each Update moves the dialog to the mouse and then recomputes the UV
 * rectangle from where the dialog now sits on screen.
 */
using NDPluginsKit.UISystem;
using UnityEngine;
using UnityEngine.UI;

namespace EBookPlugin
{
    [UIResourceAttribute("EBook/Read/DlgMagnifier")]
    public class DlgMagnifier : FrameworkBaseDlg
    {
        //放大镜的贴图
        private RawImage m_rawImage;

        //放大镜对应的摄像机
        private Camera m_myCamera;

        //放大镜窗体
        private RectTransform m_rtDlg;

        //uv的区域宽度
        protected const float UV_WIDTH = 0.05f;

        #region 生命周期

        public override void OnEnter()
        {
            base.OnEnter();
            FrameworkUIBind bind = new FrameworkUIBind(this.transform);
            m_rawImage = bind.GetComponent<RawImage>("Texture");
            m_rtDlg = this.transform as RectTransform;
            var canvas = this.transform.root.GetComponent<Canvas>();
            // Without a canvas camera, positioning and UV updates all return early and the
            // magnifier stays where it is.
            if (canvas)
            {
                m_myCamera = canvas.worldCamera;
            }
        }

        public override void Update()
        {
            base.Update();
            UpdatePos();
            UpdateTextureUV();
        }

        #endregion

        public void SetCamera(Camera camera)
        {
            var com = camera.GetComponent<GetCameraTexture>();
            if (!com)
            {
                com = camera.gameObject.AddComponent<GetCameraTexture>();
            }
            // This replaces any earlier callback, so only the latest magnifier receives texture
            // changes from that camera.
            com.cbActiveTextureChange = OnCameraTextureChange;
            UpdatePos();
            UpdateTextureUV();
        }

        public void SetScreenPosition(Vector2 screenPos)
        {
            if(!m_rtDlg || !m_myCamera)
            {
                return;
            }

            Vector2 localPos = Vector2.zero;
            // The screen point is converted into the parent's local space so that the anchored
            // position lands under the pointer.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(m_rtDlg.parent as RectTransform, screenPos, m_myCamera, out localPos);

            m_rtDlg.anchoredPosition = localPos;
        }
        public void SetPosition(Vector3 posWorld)
        {
            if (!m_myCamera)
            {
                return;
            }

            Vector3 screenPos = m_myCamera.WorldToScreenPoint(posWorld);
            screenPos.z = 0;
            SetScreenPosition(screenPos);
        }

        private void UpdatePos()
        {
            SetScreenPosition(Input.mousePosition);
        }

        private void UpdateTextureUV()
        {
            if (m_myCamera == null || !m_rawImage || m_rawImage.texture == null)
                return;

            //获取替身位置
            Vector3 posSub = m_myCamera.WorldToScreenPoint(this.transform.position);

            //将位置转算成0-1之间的数据((0-1)=屏幕分辨率)
            Vector2 posViewMask = Vector2.zero;
            posViewMask.x = posSub.x / Screen.width;
            posViewMask.y = posSub.y / Screen.height;

            //计算真实的area
            m_rawImage.uvRect = new Rect(posViewMask.x - UV_WIDTH * 0.5f, posViewMask.y - UV_WIDTH * 0.5f, UV_WIDTH, UV_WIDTH);
        }

        private void OnCameraTextureChange(RenderTexture rt)
        {
            // If the camera reports the texture already shown, it is not reassigned.
            if (m_rawImage.texture == rt)
            {
                return;
            }

            m_rawImage.texture = rt;
        }
    }

}
