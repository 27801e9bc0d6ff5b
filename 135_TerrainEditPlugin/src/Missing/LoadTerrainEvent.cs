using System;
using UnityEngine;
using VoxelTerrainCore;

namespace TerrainCommon
{
    /// <summary>What a terrain load reports: its progress (0 to 1) and its end (whether it loaded, the terrain's object).</summary>
    public abstract class LoadTerrainEvent
    {
        public virtual void OnLoadProgress(float progress) { }
        public abstract void OnLoadFinished(bool success, GameObject terrain);
    }

    /// <summary>A load event that hands the end to a callback.</summary>
    public class DefaultLoadTerrainEvent : LoadTerrainEvent
    {
        private readonly Action<bool, GameObject> _finished;

        public DefaultLoadTerrainEvent(Action<bool, GameObject> finished)
        {
            _finished = finished;
        }

        public override void OnLoadFinished(bool success, GameObject terrain)
        {
            if (_finished != null) _finished(success, terrain);
        }
    }

    public static class LoadTerrainEventExtension
    {
        /// <summary>154's edit-mode load reporting to a load event.</summary>
        public static void LoadEditModeTerrain(this TerrainMgr mgr, string resourceId, Camera camera, LoadTerrainEvent loadTerrainEvent)
        {
            mgr.LoadEditModeTerrain(resourceId, camera, loadTerrainEvent.OnLoadProgress, loadTerrainEvent.OnLoadFinished);
        }
    }

    /// <summary>A texture used at a place of the terrain: its id and name.</summary>
    public struct TextureInfoStruct
    {
        public uint uid;
        public string name;
    }
}
