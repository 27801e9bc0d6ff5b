/*
 * Turns encoded image bytes into Unity textures through DevIL. A lazily created single instance
 * initialises the library once. Each load creates and binds one DevIL image, loads the bytes,
 * rejects oversized images, copies pixels into a Texture2D level by level, and deletes the DevIL
 * image on every return path. CheckImageResolution runs the same load only to test the size.
 */
using UnityEngine;
using System;

public class ImageLoader
{
	#region userdefined variable
	public static ImageLoader _instance;
    #endregion

    #region public method
    /// <summary>
    /// The first access builds the instance, whose constructor runs ilInit.
    /// </summary>
    public static ImageLoader Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new ImageLoader();
			}

			return _instance;
		}
	}
    #endregion

    #region private method
    private ImageLoader()
	{
		DevILLoader.ilInit();
	}

	/// <summary>
	/// On failure, returns null and passes a code to failedCallback: 1 when DevIL cannot load the
	/// bytes, 2 when either side exceeds 16384 pixels.
	/// </summary>
	public Texture2D LoadImageFromData(byte[] imageData, TextureFormat textureFormat = TextureFormat.RGBA32, bool isCompress = true, UnityEngine.Events.UnityAction<int> failedCallback = null)
	{
		uint[] imageIDs = new uint[1];
		Texture2D resultTexture = null;


		DevILLoader.ilEnable(0x0600);
		DevILLoader.ilGenImages(1, imageIDs);
		DevILLoader.ilBindImage(imageIDs[0]);


		if (!DevILLoader.ilLoadL(0x0000, imageData, (UInt32)imageData.Length))
		{
			Debug.LogWarning("Error! Cannot load image from data");
			if (failedCallback != null)
			{
				failedCallback(1);
			}
			DevILLoader.ilDeleteImages(1, imageIDs);
			return null;
		}

		int width = DevILLoader.ilGetInteger(0x0DE4);
		int height = DevILLoader.ilGetInteger(0x0DE5);

		//检查最大纹理大小
		if (width > 16384 || height > 16384)
		{
			Debug.LogWarning("Error! Texture has out of range width / height");

			if (failedCallback != null)
			{
				failedCallback(2);
			}
			DevILLoader.ilDeleteImages(1, imageIDs);
			return null;
		}

		resultTexture = new Texture2D(width, height, textureFormat, true);

		resultTexture.wrapMode = TextureWrapMode.Clamp;
		resultTexture.filterMode = FilterMode.Bilinear;

		Color32[] colorData = GetColorDataFromCurrentImage();
		resultTexture.SetPixels32(colorData, 0);

		// Copies mip levels 1 to 14 for as long as DevIL can activate that level. Rebinding the
		// base image after each copy returns to it before the next level is selected.
		for (uint i = 1; i < 0xf; ++i)
		{
			if (!DevILLoader.ilActiveMipmap(i))
			{
				break;
			}

			colorData = GetColorDataFromCurrentImage();
			resultTexture.SetPixels32(colorData, (int)i);

			DevILLoader.ilBindImage(imageIDs[0]);
		}

		if (isCompress)
		{
			resultTexture.Compress(false);
		}

		resultTexture.Apply(true);

		DevILLoader.ilDeleteImages(1, imageIDs);

		return resultTexture;
	}
	
	/// <summary>
	/// Does the same load and uses the same failure codes as LoadImageFromData, but with an
	/// 8192-pixel limit. Returns true only when the image loads and fits, and creates no texture.
	/// </summary>
	public bool CheckImageResolution(byte[] imageData, UnityEngine.Events.UnityAction<int> failedCallback = null)
	{
		uint[] imageIDs = new uint[1];

		DevILLoader.ilEnable(0x0600);
		DevILLoader.ilGenImages(1, imageIDs);
		DevILLoader.ilBindImage(imageIDs[0]);
		if (!DevILLoader.ilLoadL(0x0000, imageData, (UInt32)imageData.Length))
		{
			Debug.LogWarning("Error! Cannot load image from data");
			if (failedCallback != null)
			{
				failedCallback(1);
			}
			DevILLoader.ilDeleteImages(1, imageIDs);
			return false;
		}

		int width = DevILLoader.ilGetInteger(0x0DE4);
		int height = DevILLoader.ilGetInteger(0x0DE5);

		//检查最大纹理大小
		if (width > 8192 || height > 8192)
		{
			Debug.LogWarning("Error! Texture has out of range width / height");

			if (failedCallback != null)
			{
				failedCallback(2);
			}
			DevILLoader.ilDeleteImages(1, imageIDs);
			return false;
		}

		DevILLoader.ilDeleteImages(1, imageIDs);
		return true;
	}

	/// <summary>
	/// Reads the size of the currently active DevIL image or mip level and copies it at 4 bytes per
	/// pixel, one Color32 per four bytes. For example, a 2×2 image gives 16 bytes and 4 colours. A
	/// zero-size image returns null.
	/// </summary>
	Color32[] GetColorDataFromCurrentImage()
	{
		int width = DevILLoader.ilGetInteger(0x0DE4);
		int height = DevILLoader.ilGetInteger(0x0DE5);

		byte[] data = new byte[width * height * 4];
		DevILLoader.ilCopyPixels(0, 0, 0, (uint)width, (uint)height, 1, 0x1908, 0x1401, data);

		if (data.Length == 0)
		{
			return null;
		}

		Color32[] pixelColors = new Color32[data.Length / 4];

		int k = 0;

		for (int i = 0; i < data.Length; i += 4)
		{
			pixelColors[k].r = data[i + 0];
			pixelColors[k].g = data[i + 1];
			pixelColors[k].b = data[i + 2];
			pixelColors[k].a = data[i + 3];

			++k;
		}

		return pixelColors;
	}
	#endregion
}
