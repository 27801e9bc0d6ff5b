/*
 * Owns one ReflectionProbe on its own GameObject and converts its settings to and from
 * ReflectionProbeData. SetData copies every setting at once and then loads a custom cubemap
 * through the asset manager. On success it applies the cubemap to the probe and to the scene's
 * default reflection, and it reports the outcome through a callback.
 */
using System;
using quadario.Weather.Common;
using UnityEngine;

namespace quadario.Weather.StaticSkybox
{
    public class ReflectionProbeController
    {
        private ReflectionProbe _probe;
        /// <summary>
        /// Guid of the last cubemap that loaded successfully; it stays unchanged when a load fails,
        /// so Data keeps reporting the previous one.
        /// </summary>
        public string _cubemapId;

        public ReflectionProbeController()
        {
            // Each new controller creates a separate GameObject named ReflectionProbe.
            var go = new GameObject("ReflectionProbe");
            _probe = go.AddComponent<ReflectionProbe>();
        }

        public ReflectionProbe Probe
        {
            get { return _probe; }
        }

        public ReflectionProbeData Data
        {
            get
            {
                // A fresh snapshot is built on each read; changing the returned object does not
                // touch the probe.
                return new ReflectionProbeData()
                {
                    backgroundColor = _probe.backgroundColor,
                    blendDistance = _probe.blendDistance,
                    boxProjection = _probe.boxProjection,
                    center = _probe.center,
                    clearFlags = _probe.clearFlags,
                    cullingMask = _probe.cullingMask,
                    farClipPlane = _probe.farClipPlane,
                    hdr = _probe.hdr,
                    importance = _probe.importance,
                    intensity = _probe.intensity,
                    mode = _probe.mode,
                    nearClipPlane = _probe.nearClipPlane,
                    refreshMode = _probe.refreshMode,
                    resolution = _probe.resolution,
                    shadowDistance = _probe.shadowDistance,
                    size = _probe.size,
                    timeSlicingMode = _probe.timeSlicingMode,
                    customCubmapGuid = _cubemapId
                };
            }
        }

        public void SetData(ReflectionProbeData data, IAssetManager loader, Action<AsyncResult> callback,Action<float> progressCb= null)
        {
            // All probe settings are applied immediately, before the cubemap load and whatever its
            // outcome.
            _probe.backgroundColor = data.backgroundColor;
            _probe.blendDistance = data.blendDistance;
            _probe.boxProjection = data.boxProjection;
            _probe.center = data.center;
            _probe.clearFlags = data.clearFlags;
            _probe.cullingMask = data.cullingMask;
            _probe.farClipPlane = data.farClipPlane;
            _probe.hdr = data.hdr;
            _probe.importance = data.importance;
            _probe.intensity = data.intensity;
            _probe.mode = data.mode;
            _probe.nearClipPlane = data.nearClipPlane;
            _probe.refreshMode = data.refreshMode;
            _probe.resolution = data.resolution;
            _probe.shadowDistance = data.shadowDistance;
            _probe.size = data.size;
            _probe.timeSlicingMode = data.timeSlicingMode;

            // The progress callback is forwarded to the loader; callback itself may be null.
            loader.Load(ResType.STATIC_SKY_CUBEMAP, data.customCubmapGuid , result =>
            {
                var cubemap = result.Object as Cubemap;
                // Unity's implicit bool check on the cast result sends both a failed load and an
                // object that is not a Cubemap to the failure branch.
                if (cubemap)
                {
                    _cubemapId = data.customCubmapGuid;
                    _probe.customBakedTexture = cubemap;
                    // Also sets the scene-wide custom reflection, so the cubemap affects objects
                    // outside this probe.
                    RenderSettings.customReflection = cubemap;
                    if (callback != null) callback(AsyncResult.Success);
                }
                else
                {
                    if (callback != null) callback(AsyncResult.GetFailed("Load Cubemap Failed!"));
                }
            },progressCb);
        }
    }
}
