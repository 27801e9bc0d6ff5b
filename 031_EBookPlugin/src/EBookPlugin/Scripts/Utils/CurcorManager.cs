/*
 * Swaps the mouse cursor image while the pointer is over chosen UI objects. The lazily created
 * shared instance loads a hand pointer texture from Resources, while other instances can be built
 * with a given texture. AddCurcorFunction attaches a UIPointer and wires its enter and exit
 * callbacks to this instance's SwitchToNewCurcor and SwitchToDefaultCurcor. Those set the stored
 * texture or restore the system cursor. Because the callbacks read the field when they fire,
 * SetTexture also affects objects wired earlier.
 */
using UnityEngine;

using Cursor = UnityEngine.Cursor;

namespace EBookPlugin.Scripts.Utils
{
    /// <summary>
    /// 管理鼠标图标
    /// </summary>
    public class CurcorManager
    {
        private static CurcorManager instance;

        /// <summary>
        /// 全局文档鼠标图标
        /// </summary>
        private Texture2D m_texture2D;

        /// <summary>
        /// 鼠标图标管理
        /// </summary>
        public static CurcorManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new CurcorManager();
                }

                return instance;
            }
        }

        /// <summary>
        /// If the asset is missing, Resources.Load yields null, and entering a wired object then
        /// shows the system cursor.
        /// </summary>
        public CurcorManager()
        {
            // 默认为小手图标
            m_texture2D = Resources.Load<Texture2D>("EBook/AI/AIAssets/hand_pointer_cursor");
        }

        public CurcorManager(Texture2D texture2D)
        {
            m_texture2D = texture2D;
        }

        /// <summary>
        /// 设置图标
        /// </summary>
        /// <param name="texture2D"></param>
        public virtual void SetTexture(Texture2D texture2D)
        {
            // A null argument is ignored, so the current texture stays.
            if (texture2D != null)
            {
                m_texture2D = texture2D;
            }
        }

        /// <summary>
        /// 添加鼠标小手图标
        /// </summary>
        /// <param name="go"></param>
        public virtual void AddCurcorFunction(GameObject go)
        {
            if (go == null)
            {
                return;
            }

            // Each call adds another UIPointer, so wiring the same object twice attaches two
            // components.
            var ui = go.AddComponent<UIPointer>();
            ui.OnPointerEnterAction = SwitchToNewCurcor;
            ui.OnPointerExitAction = SwitchToDefaultCurcor;
        }

        /// <summary>
        /// 切换到新查看器鼠标图标
        /// </summary>
        public virtual void SwitchToNewCurcor()
        {
            // Vector2.one places the click hotspot one pixel right of and below the texture's
            // top-left corner.
            Cursor.SetCursor(m_texture2D, Vector2.one, CursorMode.Auto);
        }

        /// <summary>
        /// 切换到旧查看器的图标
        /// </summary>
        public virtual void SwitchToDefaultCurcor()
        {
            // A null texture makes Unity show the system default cursor.
            Cursor.SetCursor(null, Vector2.one, CursorMode.Auto);
        }
    }
}
