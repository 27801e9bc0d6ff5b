/*
 * Static entry points that turn a brush request into one core terrain brush call: each Do*Brush
 * overload builds the matching implementation, a voxel variant from BrushVoxelData or a height-map
 * variant from BrushHeightMapData, and runs its DoBrush on the data's terrain and action recorder.
 * Voxel variants also pass the texture index, height-map variants do not. The texture helpers load
 * erosion and roughen textures through TerrainMgr's resource loader and pick an erosion texture
 * and rotation at random.
 */
using UnityEngine;
using VoxelTerrainCore;

namespace VoxTerrainLogic
{
    public class BrushHelper
    {
        /// <summary>
        /// Erosion rotation is limited to quarter turns; the int overload of Random.Range excludes
        /// its upper bound, so indices 0 to 3 are all possible.
        /// </summary>
        private static readonly float[] ROTATION_ANGLES = new float[] { 0.0f, 90.0f, 180.0f, 270.0f };
        public static float GetRandomErosionAngle()
        {
            return ROTATION_ANGLES[Random.Range(0, ROTATION_ANGLES.Length)];
        }

        public static Texture2D GetRandomErosionTexture()
        {
            var loader = TerrainMgr.Instance.ResLoader;
            // All three erosion textures are loaded on every call, even when the lock forces the
            // first one.
            Texture[] textures = new Texture[3];
            textures[0] = loader.LoadTexture("ErosionTexture01");
            textures[1] = loader.LoadTexture("ErosionTexture02");
            textures[2] = loader.LoadTexture("ErosionTexture03");
            //笔刷锁设置 开启时不随机
            if (BrushData.Instance.EronsionBrushLock)
            {
                return textures[0] as Texture2D;
            }
            // The loaded Texture is cast with as, so a texture that is not a Texture2D comes back
            // as null.
            return textures[Random.Range(0, textures.Length)] as Texture2D;
        }

        public static Texture2D GetRoughenTexture()
        {
            var loader = TerrainMgr.Instance.ResLoader;
            return loader.LoadTexture("RoughenTexture") as Texture2D;
        }

        public static void DoBuildBrush(BrushVoxelData data)
        {
            // Build passes false as the flag and dig passes true, in both voxel and height-map
            // variants.
            var brush = new VoxelTerrainBuildBrushImpl(data.v3iPosFloor, data.size, data.brushShape, false);

            brush.DoBrush(data.terrain, data.actionRecorder, data.isoValueDelta, data.nTextureIndex);
        }

        public static void DoBuildBrush(BrushHeightMapData data)
        {
            // The height-map constructors take the flag before the shape, the voxel ones after it.
            var brush = new HeightMapTerrainBuildBrushImpl(data.v3iPosFloor, data.size, false, data.brushShape);
            brush.DoBrush(data.terrain, data.actionRecorder, data.isoValueDelta);
        }

        public static void DoDigBrush(BrushVoxelData data)
        {
            var brush = new VoxelTerrainDigBrushImpl(data.v3iPosFloor, data.size, data.brushShape, true);
            brush.DoBrush(data.terrain, data.actionRecorder, data.isoValueDelta, data.nTextureIndex);
        }

        public static void DoDigBrush(BrushHeightMapData data)
        {
            var brush = new HeightMapTerrainDigBrushImpl(data.v3iPosFloor, data.size, true, data.brushShape);
            brush.DoBrush(data.terrain, data.actionRecorder, data.isoValueDelta);
        }

        public static void DoSmoothBrush(BrushVoxelData data, Vector3 position)
        {
            // The voxel smooth brush also needs the exact hit position, while the height-map
            // smooth brush works from the floored cell alone.
            var brush = new VoxelTerrainSmoothBrushImpl(data.v3iPosFloor, position, data.size, data.brushShape);
            brush.DoBrush(data.terrain, data.actionRecorder, data.isoValueDelta, data.nTextureIndex);
        }

        public static void DoSmoothBrush(BrushHeightMapData data)
        {
            var brush = new HeightMapTerrainSmoothBrushImpl(data.v3iPosFloor, data.size, data.brushShape);
            brush.DoBrush(data.terrain, data.actionRecorder, data.isoValueDelta);
        }

        public static void DoHorizontalBrush(BrushVoxelData data, Vector3 position, float brushHeight)
        {
            // brushHeight is handed to the core brush; the voxel variant also gets the unfloored
            // hit position.
            var brush = new VoxelTerrainHorizontalBrushImpl(data.v3iPosFloor, data.size, data.brushShape, brushHeight, position);
            brush.DoBrush(data.terrain, data.actionRecorder, data.isoValueDelta, data.nTextureIndex);
        }

        public static void DoHorizontalBrush(BrushHeightMapData data, float brushHeight)
        {
            var brush = new HeightMapTerrainHorizontalBrushImpl(data.v3iPosFloor, data.size, data.brushShape, brushHeight);
            brush.DoBrush(data.terrain, data.actionRecorder, data.isoValueDelta);
        }

        public static void DoSurfaceBrush(BrushVoxelData data, Vector3 position, Vector3 normal, float brushHeight)
        {
            new VoxelTerrainSurfaceBrushImpl(data.v3iPosFloor, data.size, data.brushShape, brushHeight, position, normal).DoBrush(data.terrain, data.actionRecorder, data.isoValueDelta, data.nTextureIndex);
        }

        public static void DoSurfaceBrush(BrushHeightMapData data, Vector3 position, Vector3 normal, float brushHeight)
        {
            var brush = new HeightMapTerrainSurfaceBrushImpl(data.v3iPosFloor, data.size, data.brushShape, position, normal);
            // This DoBrush takes only the terrain and recorder, with no iso-value delta or texture
            // index.
            brush.DoBrush(data.terrain, data.actionRecorder);
        }

        public static void DoRoughenBrush(BrushVoxelData data)
        {
            // The voxel roughen brush takes only cell and size; the height-map variant also needs
            // a texture, such as one from GetRoughenTexture.
            var brush = new VoxelTerrainRoughenBrushImpl(data.v3iPosFloor, data.size);
            brush.DoBrush(data.terrain, data.actionRecorder, data.isoValueDelta, data.nTextureIndex);
        }

        public static void DoRoughenBrush(BrushHeightMapData data, Texture2D roughenTexture)
        {
            var brush = new HeightMapTerrainRoughenBrushImpl(data.v3iPosFloor, data.size, roughenTexture);
            brush.DoBrush(data.terrain, data.actionRecorder, data.isoValueDelta);
        }

        public static void DoErosionBrush(BrushVoxelData data, Vector3 normal, Texture2D texture)
        {
            // The texture comes from the caller, such as one from GetRandomErosionTexture; the
            // voxel variant also receives the surface normal.
            var brush = new VoxelTerrainErosionBrushImpl(data.v3iPosFloor, data.size, normal, texture);
            brush.DoBrush(data.terrain, data.actionRecorder, data.isoValueDelta, data.nTextureIndex);
        }

        public static void DoErosionBrush(BrushHeightMapData data, Texture2D texture)
        {
            var brush = new HeightMapTerrainErosionBrushImpl(data.v3iPosFloor, data.size, texture);
            brush.DoBrush(data.terrain, data.actionRecorder, data.isoValueDelta);
        }

        public static void DoRigidityBrush(BrushVoxelData data, Vector3 normal,Vector3 position)
        {
            // The voxel rigidity brush needs the normal and exact hit position; the height-map one
            // needs only cell and size.
            var brush = new VoxelTerrainRigidityBrushImpl(data.v3iPosFloor, position, data.size, normal);
            brush.DoBrush(data.terrain, data.actionRecorder, data.isoValueDelta, data.nTextureIndex);
        }

        public static void DoRigidityBrush(BrushHeightMapData data)
        {
            var brush = new HeightMapTerrainRigidityBrushImpl(data.v3iPosFloor, data.size);
            brush.DoBrush(data.terrain, data.actionRecorder, data.isoValueDelta);
        }

    }
}
