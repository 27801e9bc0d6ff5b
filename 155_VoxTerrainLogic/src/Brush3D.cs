/*
 * MonoBehaviour for the brush preview: a shell renderer and an interior renderer whose mesh,
 * scale, colour and pose follow the active brush, plus an optional UI text showing the brush
 * height beside it. Show takes the current mesh from BrushManager, enables both renderers, updates
 * the height label and then moves the object to the new point. The label is supplied from outside
 * through SetBrushHeightText, and its prefix word is replaced whenever a language-change
 * notification arrives.
 */
using UnityEngine;
using UnityEngine.UI;

namespace VoxTerrainLogic
{
    public class Brush3D : MonoBehaviour
    {
        public Renderer brushRenderer;   // 外壳显示
        public Renderer m_InteriorRenderer; // 笔刷内部部分渲染器
        public MeshFilter brushMeshFilter; // Mesh筛选
        public VoxelTerrainCore.BrushShape Shape;   //当前形状
        public int Size = 1;
        public int Height = 1;            // 高度
        /// <summary>
        /// Horizontal screen-space offset, in pixels, between the projected brush position and the
        /// height label.
        /// </summary>
        private int _sizeOffest = 60;     // 数值显示偏移距离 
        private string TIPS = "高度";
        static Color _whiteColor = new Color(1f, 1f, 1f, 1f);
        static Color _grayColor = new Color(0.5f, 0.5f, 0.5f, 1f);
        static Color _redColor = new Color(1f, 0, 0);
        /// <summary>
        /// Y scale given to both renderers so the preview stays flat whatever its size.
        /// </summary>
        public const float _brushHeight = 0.01f;  // 笔刷高度

        Text curHeightText;   //当前高度的显示文本
        bool isCloseFreeBrush = false;

        /// <summary>
        /// Clamp range for the interior renderer's scale: it follows Size between 1 and 2, while
        /// the shell scales with Size freely.
        /// </summary>
        const int _minInterRendererSize = 1 ;
        const int _MaxInterRendererSize = 2 ;
        
        public void Awake()
        {
            // Queue 2999 places the shell just before Unity's transparent queue, which starts at
            // 3000.
            brushRenderer.material.renderQueue = 2999;
            brushRenderer.material.SetColor("_Color", _whiteColor);
            m_InteriorRenderer.material.SetColor("_Color", _whiteColor);


            // Subscribes to language changes so TIPS can be swapped; ChangeLanguage reads the new
            // word from the first argument.
            NotifyCenter.Instance().AddEventListener(EM_NotifyMessage.eNM_UpChangeLanguage, ChangeLanguage);
        }
        public void Hide()
        {
            if (curHeightText)
            {
                curHeightText.gameObject.SetActive(false);
            }
            // if(this) is Unity's destroyed-object check, so the renderers are not touched once
            // this component has been destroyed.
            if(this)
            {
                brushRenderer.enabled = false;
                m_InteriorRenderer.enabled = false;
            }   
        }
        //判断笔刷高度文本是否可用
        public bool IsHeightTextAvailable()
        {
            if (curHeightText)
            {
                return true;
            }
            return false;
        }
        public void SetBrushHeightText(Text brushHeightText)
        {
            curHeightText = brushHeightText;
        }
        //设置高度是否启用 
        public void SetBrushHeightTextAction(bool action)
        {
            if (curHeightText)
            {
                curHeightText.gameObject.SetActive(action);
            }
         }
        public void DestroyHeightBrushText()
        {
            if (curHeightText)
            {
                Destroy(curHeightText.gameObject);
            }
        }
        // 显示笔刷时同时显示笔刷高度
        public void Show(Vector3 position)
        {
            brushMeshFilter.mesh = BrushManager.Instance.CurBrushMesh;
            brushRenderer.enabled = true;
            m_InteriorRenderer.enabled = true;

            ShowBrushHeight(position);
            UpdateBrushPostion(position);
        }
        // 设置笔刷方向
        public void SetBrushUp(Vector3 dir)
        {
            gameObject.transform.up = dir;
        }

        
        // 设置是否启用自由笔刷 
        public void CloseFreeBrush(bool isClose)
        {
            isCloseFreeBrush = isClose;
        }

        // 设置外框大小
        public void SetBrushImgScale(int size)
        {
            brushRenderer.gameObject.transform.localScale = new Vector3(size,_brushHeight, size);
            // Example: size 5 gives shell scale (5, 0.01, 5) and interior scale (2, 0.01, 2); size
            // 0 gives interior (1, 0.01, 1).
            float interSize = Mathf.Clamp(size, _minInterRendererSize, _MaxInterRendererSize);
            m_InteriorRenderer.gameObject.transform.localScale = new Vector3(interSize, _brushHeight, interSize);
        }

        // 根据笔刷尺寸更新缩放值
        public void UpdateBrushScale()
        {
            // Same rule as SetBrushImgScale, but driven by the Size field instead of an argument.
            brushRenderer.gameObject.transform.localScale = new Vector3(Size, _brushHeight, Size);
            float interSize = Mathf.Clamp(Size, _minInterRendererSize, _MaxInterRendererSize);
            m_InteriorRenderer.gameObject.transform.localScale = new Vector3(interSize, _brushHeight, interSize);
        }

        // 设置笔刷颜色
        public void SetBrushColor(BrushColorType colorType)
        {
            // Both renderers always get the same colour; an enum value without a case leaves the
            // colours unchanged.
            switch (colorType)
            {
                case BrushColorType.White:
                    brushRenderer.material.SetColor("_Color", _whiteColor);
                    m_InteriorRenderer.material.SetColor("_Color", _whiteColor);
                    break;
                case BrushColorType.Gray:
                    brushRenderer.material.SetColor("_Color", _grayColor);
                    m_InteriorRenderer.material.SetColor("_Color", _grayColor);
                    break;
                case BrushColorType.Red:
                    brushRenderer.material.SetColor("_Color", _redColor);
                    m_InteriorRenderer.material.SetColor("_Color", _redColor);
                    break;
            }
        }

        // 显示笔刷高度
        void ShowBrushHeight(Vector3 brushPoint)
        {
            // Projects the object's position before Show moves it, so the label is placed at the
            // previous call's spot while its text shows the new point's height.
            Vector3 screenPos = Camera.main.WorldToScreenPoint(gameObject.transform.position);
            if (curHeightText)
            {
                
                    // The label is updated only when the current brush mesh is one of the meshes
                    // loaded by BrushManager; otherwise it keeps its last position, text and
                    // visibility.
                    if (CheckMeshIsExit())
                    {
                        curHeightText.transform.position = new Vector3(screenPos.x + _sizeOffest, screenPos.y, screenPos.z);
                        curHeightText.gameObject.SetActive(true);

                        // Shows the target point's Y rounded to an integer, e.g. y = 3.6 gives the
                        // prefix followed by ":4".
                        curHeightText.text = TIPS + ":" + Mathf.RoundToInt(brushPoint.y).ToString();
                    }
            }
        }
        bool CheckMeshIsExit()
        {
            return BrushManager.Instance.CheckMeshIsExit();
        }
        //更新笔刷位置
        void UpdateBrushPostion(Vector3 position)
        {
            gameObject.transform.position = position;
        }

        void ChangeLanguage(params object[] objs)
        {
            // Uses the first notification argument as the new label prefix.
            TIPS = objs[0].ToString();
        }
        
    }
}
