/*
 * Base MonoBehaviour for UI views. Awake first calls the RegisterUIComponent hook, where
 * subclasses look up child components by path through GetUIComponent, and then reorders the
 * object. It also has a helper that builds a sprite from a texture for an Image.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WorldSearch.UI
{
    public class ViewBase : MonoBehaviour
    {
        protected ViewModelBase m_viewModel;

        protected virtual void Awake()
        {
            RegisterUIComponent();

            // 设置为同级最后，显示在最上层
            transform.SetAsLastSibling();
        }

        /// <summary>
        /// Runs from Awake before the sibling reorder. Subclasses override it to fill their
        /// component fields.
        /// </summary>
        protected virtual void RegisterUIComponent()
        {
        }

        protected virtual void Start()
        {

        }

        protected virtual void OnEnable()
        {
    
        }

        protected virtual void OnDisable()
        {
   
        }

        protected virtual void OnDestroy()
        {

        }

        // MARK: - Register UI Component
        protected TComponent GetUIComponent<TComponent>(string path) where TComponent : MonoBehaviour
        {
            // Returns null both for an empty path and for a child that does not exist, so callers
            // must check the result.
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            var temp = transform.Find(path);
            if (temp == null)
            {
                return null;
            }
            return temp.GetComponent<TComponent>();
        }

        // MARK: - UI Component
        protected bool SetImageTexture(Image image, Texture2D tex, Vector2 size = new Vector2())
        {
            if (image == null || tex == null)
            {
                return false;
            }
            // A zero size means the whole texture, so a 256x128 texture gives the rect
            // (0,0,256,128). Any other size crops from the bottom-left corner.
            Vector2 texSize = size == Vector2.zero ? new Vector2(tex.width, tex.height) : size;
            Sprite sprite = Sprite.Create(tex, new Rect(0, 0, texSize.x, texSize.y), Vector2.zero);
            image.sprite = sprite;
            return true;
        }
    }
}
