using UnityEngine;
using System;

namespace PostProcessing.Common
{
	/// <summary>
	/// Each load reports through completeCb, and a null result means it failed.
	/// </summary>
	public interface IAssetLoader
	{
        /// <summary>
        /// 加载Texture资源
        /// </summary>
        /// <param name="resId"></param>
        /// <param name="completeCb"></param>
        /// <param name="progressCb"></param>
        void LoadTexture(string resId, Action<Texture2D> completeCb, Action<float> progressCb = null);
        /// <summary>
        /// 加载着色器资源
        /// </summary>
        /// <param name="resId"></param>
        /// <param name="completeCb"></param>
        /// <param name="progressCb"></param>
        void LoadShader(string resId, Action<Shader> completeCb, Action<float> progressCb = null);

        /// <summary>
        /// 加载计算着色器
        /// </summary>
        /// <param name="resId"></param>
        /// <param name="completeCb"></param>
        /// <param name="progressCb"></param>
        void LoadComputeShader(string resId, Action<ComputeShader> completeCb, Action<float> progressCb = null);
	}
}
