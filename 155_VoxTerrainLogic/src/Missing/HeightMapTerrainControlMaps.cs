using System.Collections.Generic;
using UnityEngine;
using VoxelTerrainCore;

namespace VoxTerrainLogic
{
    /// <summary>
    /// 154's height-map terrain keeps two control maps (a colour each for eight texture weights); the editor's tools
    /// hand them on per cell, as a list of the cell's two colours.
    /// </summary>
    public static class HeightMapTerrainControlMaps
    {
        /// <summary>The control colours of each cell: the two maps' colours as one list.</summary>
        public static void GetControlMaps(this HeightMapTerrain terrain, List<HashSet<Vector3i>> areas, ref List<Vector3> heights,
            ref List<List<Color>> cellControls, ref List<int> textureIds)
        {
            var control1 = new List<Color>();
            var control2 = new List<Color>();
            terrain.GetControlMaps(areas, ref heights, ref control1, ref control2, ref textureIds);
            cellControls = new List<List<Color>>();
            for (int i = 0; i < control1.Count; i++)
                cellControls.Add(new List<Color> { control1[i], i < control2.Count ? control2[i] : Color.clear });
        }

        public static void Split(List<List<Color>> cellControls, out List<Color> control1, out List<Color> control2)
        {
            control1 = new List<Color>();
            control2 = new List<Color>();
            if (cellControls == null) return;
            foreach (var colors in cellControls)
            {
                control1.Add(colors != null && colors.Count > 0 ? colors[0] : Color.clear);
                control2.Add(colors != null && colors.Count > 1 ? colors[1] : Color.clear);
            }
        }

        public static void SetPartControlMapData(this HeightMapTerrain terrain, List<Vector3> heights, List<List<Color>> cellControls, List<int> textureIds)
        {
            List<Color> control1, control2;
            Split(cellControls, out control1, out control2);
            terrain.SetPartControlMapData(heights, control1, control2, textureIds);
        }

        /// <summary>The material tool's test whether a cell holds the texture: its weight there is at least half.</summary>
        public static bool CheckTexIdFactor(this HeightMapTerrain terrain, Vector3i heightMapPos, int texIndex)
        {
            return terrain.CheckTexIdFactor(heightMapPos, texIndex, 0.5f);
        }
    }
}
