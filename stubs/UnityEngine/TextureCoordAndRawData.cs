// Part of the Unity engine stand-in: RaycastHit.textureCoord (the hit's UV: for a box collider, where the point lies on
// the face it hit, else 0,0). (Texture2D.LoadRawTextureData from unmanaged memory is in PanoramaMembers.cs.)
using System;

namespace UnityEngine
{
    public partial struct RaycastHit
    {
        public Vector2 textureCoord
        {
            get
            {
                var box = collider as BoxCollider;
                if (box == null) return Vector2.zero;
                Vector3 local = box.transform.InverseTransformPoint(point) - box.center;
                Vector3 size = box.size;
                float u = size.x == 0 ? 0 : local.x / size.x + 0.5f, v = size.y == 0 ? 0 : local.y / size.y + 0.5f;
                return new Vector2(Mathf.Clamp01(u), Mathf.Clamp01(v));
            }
        }
    }
}
