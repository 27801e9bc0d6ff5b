using UnityEngine;
using UnityEngine.UI;

namespace UIFramework
{
    /// <summary>
    /// A vertical colour gradient over a Graphic's mesh (UITextComponent adds it to a text whose data has a gradient):
    /// vertices are tinted from bottomColor at the lowest to topColor at the highest.
    /// </summary>
    public class Gradient : BaseMeshEffect
    {
        public Color topColor = Color.white;
        public Color bottomColor = Color.black;

        public override void ModifyMesh(VertexHelper vh)
        {
            if (!enabled || vh.currentVertCount == 0) return;
            UIVertex v = new UIVertex();
            float bottom = float.MaxValue, top = float.MinValue;
            for (int i = 0; i < vh.currentVertCount; i++)
            {
                vh.PopulateUIVertex(ref v, i);
                bottom = Mathf.Min(bottom, v.position.y);
                top = Mathf.Max(top, v.position.y);
            }
            float height = top - bottom;
            for (int i = 0; i < vh.currentVertCount; i++)
            {
                vh.PopulateUIVertex(ref v, i);
                v.color = Color.Lerp(bottomColor, topColor, height > 0 ? (v.position.y - bottom) / height : 1f);
                vh.SetUIVertex(v, i);
            }
        }
    }
}
