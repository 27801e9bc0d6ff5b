/*
 * Contract for stacking decal layers on materials: layers are added from decal info with success
 * reported through a callback, reordered by index or moved up, down, to the top or to the bottom,
 * and one current layer is selected by index or by a point. Repaint redraws and can show the
 * selection. DecalHitType names rect, circle and alpha hit shapes.
 */
using UnityEngine;
using System.Collections.Generic;

namespace AnimalEditor.Common
{
    public enum DecalHitType
    {
        Rect,
        Circle,
        Alpha
    }

    public interface IDecalController
    {
        DecalLayer CurrentLayer { get; }

        DecalInfo[] DecalInfos { get;  }

        void AddLayer(DecalInfo decalInfo, System.Action<bool> completeCb);
        void AddMaterial(Material mat);
        void AddMaterial(IEnumerable<Material> mats);
        void ClearMaterial();
        void Release();
        void Repaint(bool showSelected = false);
        int SelectLayerByPoint(Vector2 point);
        void SelectLayer(int index);
        bool MoveLayer(int from, int to);
        bool UpLayer();
        bool TopLayer();
        bool BottomLayer();
        bool DownLayer();
        bool CopyCurrentLayer();
        bool DeleteCurrentLayer();
    }
}
