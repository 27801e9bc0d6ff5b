/*
 * Contract for one post-processing effect: IsEnable, IsUnfold and IsReady flags, camera render
 * hooks, per-frame Update, an asynchronous Init reporting an AsyncResult, and round-tripping its
 * settings through PostProcessingFilterData.
 */
using System;
using UnityEngine;

namespace PostProcessing.Common
{
	public interface IPostProcessingComponent
	{
		bool IsEnable { get; set; }

		bool IsUnfold { get; set; }

		bool IsReady { get; set; }

		void OnDisable();

		void OnEnable();

		void OnPostRender();

		void OnPreRender();

		void RenderImage(RenderTexture sourceTexture, RenderTexture destTexture, Camera camera);

		void Init(Action<AsyncResult> completeCb);

		void Update();

		PostProcessingFilterData Serialize();

		void Deserialize(PostProcessingFilterData persistenceData);
	}
}
