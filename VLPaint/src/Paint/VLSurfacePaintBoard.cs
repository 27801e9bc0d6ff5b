using UnityEngine;

namespace VL.VREditor.Paint
{
    /// <summary>The drawing board object: holds the surface texture and lets the manager take the frame's stroke.</summary>
    public class VLSurfacePaintBoard : MonoBehaviour
    {
        public Texture2D Surface;

        private void Update()
        {
            VLSurfacePaintMgr.Instance.UpdateStroke();
        }
    }
}
