/*
 * Draws _texture through _material as a quad filling the whole viewport each time a camera renders
 * objects.
 */
using UnityEngine;

namespace RenderHeads.Media.AVProVideo
{
	[ExecuteInEditMode]
	[AddComponentMenu("AVPro Video/Display Background")]
	public class DisplayBackground : MonoBehaviour
	{
		public IMediaProducer _source;
		public Texture2D _texture;
		public Material _material;

		private void OnRenderObject()
		{
			// Drawing is skipped unless both are set, and the texture is bound to the material
			// below.
			if (_material == null || _texture == null) return;
			_material.mainTexture = _texture;
			// Corners (x,y)=(0,0) and (z,w)=(1,1) map the entire texture once across the quad.
			Vector4 texCoords = new Vector4(0f, 0f, 1f, 1f);

			_material.SetPass(0);
			GL.PushMatrix();
			// This gives 0 to 1 screen coordinates, so the four vertices span the full viewport.
			GL.LoadOrtho();
			GL.Begin(GL.QUADS);

			GL.TexCoord2(texCoords.x, texCoords.y);
			GL.Vertex3(0f, 0f, 0.1f);

			GL.TexCoord2(texCoords.z, texCoords.y);
			GL.Vertex3(1f, 0f, 0.1f);

			GL.TexCoord2(texCoords.z, texCoords.w);
			GL.Vertex3(1f, 1f, 0.1f);

			GL.TexCoord2(texCoords.x, texCoords.w);
			GL.Vertex3(0f, 1f, 0.1f);

			GL.End();
			// This restores the matrices saved by PushMatrix for later rendering.
			GL.PopMatrix();
		}
	}
}
