/*
 * Hides the attached renderer on Start when the terrain map runs in Play mode, and leaves it
 * visible in any other mode.
 */
using UnityEngine;

namespace VoxelTerrainCore.Script.Light
{
    public class InvisibleObject : MonoBehaviour
    {
        private Renderer m_render;

        private void Awake()
        {
            m_render = GetComponent<Renderer>();
        }

        private void Start()
        {
            if (m_render && TerrainMap.GetInstance<VoxelTerrain>().GetMapRunTimeMode() == RuntimeMode.Play)
            {
                m_render.enabled = false;
            }
        }
    }
}
