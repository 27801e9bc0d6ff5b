/*
 * Scene component that holds editor UI assets assigned in the Inspector and exposes them through a
 * static Instance, set in Awake and cleared in OnDestroy, so Instance is null outside that
 * lifetime.
 */
using UnityEngine;

namespace VoxTerrainLogic
{
    /// <summary>
    /// 用于存储所有的编辑器资源
    /// </summary>
    public class UIResourcesContainer : MonoBehaviour
    {
        /// <summary>
        /// Values are used directly as indices into handlePrefabs, so the Inspector array must list
        /// prefabs in this order, POSITION_HANDLE at 0 through SCALE_LINE_HEIGHT at 8.
        /// </summary>
        public enum HANDLE_PREFAB
        {
            POSITION_HANDLE = 0,
            POSITION_HANDLE_EX,
            SCALE_HANDLE,
            ROTATION_HANDLE,
            VOX_ROTATION_AROUND_PROGRESS,       // 块的围绕应圆盘
            VOX_ROT_AROUND_CTRL,          //  可旋转圆
            SCALE_CTRL,             //缩放控制
            CENTER_JIAJIAN,       //  中间的加减  
            SCALE_LINE_HEIGHT,         // 缩放指示标
        };
        /// <summary>
        /// Holds the most recently awoken container; a second one would overwrite the first.
        /// </summary>
        public static UIResourcesContainer Instance;

        [SerializeField]
        Sprite[] brushButtonSprites;

        [SerializeField]
        GameObject[] handlePrefabs;

        [SerializeField]
        Texture2D dash;
        [SerializeField]
        Texture2D line;
        [SerializeField]
        Material scaleLine3D;

        void Awake()
        {
            Instance = this;
        }

        void OnDestroy()
        {
            Instance = null;
        }

        public Sprite[] GetBrushButtonSprites()
        {
            return brushButtonSprites;
        }

        public GameObject GetHandlePrefab(HANDLE_PREFAB handlePrefab)
        {
            return handlePrefabs[(int)handlePrefab];
        }

        public Texture2D GetDashTexture()
        {
            return dash;
        }

        public Texture2D GetLineTexture()
        {
            return line;
        }

        public Material GetScaleLine3DMaterial()
        {
            return scaleLine3D;
        }
    }
}
