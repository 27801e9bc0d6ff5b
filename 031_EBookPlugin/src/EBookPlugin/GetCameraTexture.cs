/*
 * Passes a camera's rendered image through unchanged and hands each frame's source texture to a
 * subscribed callback.
 */
using System;
using UnityEngine;

namespace EBookPlugin
{
	public class GetCameraTexture : MonoBehaviour
	{
		public Action<RenderTexture> cbActiveTextureChange;
		
		private Camera m_camera;
		private RenderTexture m_cameraTexture;

		private void Awake()
		{
			m_camera = GetComponent<Camera>();
		}

		private void OnRenderImage(RenderTexture src, RenderTexture dest)
		{
			// Copying src to dest first keeps the camera's output unchanged, even when no callback
			// is set.
			Graphics.Blit(src, dest);

			if (cbActiveTextureChange == null)
			{
				return;
			}

			m_cameraTexture = src;
			cbActiveTextureChange?.Invoke(src);
		}

		private void ProcessTextureChange()
		{
			if (!m_camera || cbActiveTextureChange == null)
			{
				return;
			}
			
			RenderTexture activeTexture = m_camera.activeTexture;
			// Calls back only when the camera's active texture differs from the one last recorded.
			if (activeTexture != m_cameraTexture)
			{
				m_cameraTexture = activeTexture;
				cbActiveTextureChange(activeTexture);
			}
		}
	}
}
