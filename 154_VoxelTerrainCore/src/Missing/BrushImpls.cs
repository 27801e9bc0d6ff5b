/*
 * Implements single brush strokes for voxel and height-map terrain. Callers construct one brush
 * with the stroke's data and call DoBrush once. Build, dig, flatten, surface, erosion, paint and
 * decorate strokes only set up an ActionDataVoxel or ActionDataHeightMap of the matching type and
 * call Do. Smooth, rigidity and roughen compute new values here: EditIsoValues or EditHeights
 * reads every old value first, records a before snapshot through the recorder, writes, records an
 * after snapshot and triggers a rebuild.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace VoxelTerrainCore
{
    /// <summary>
    /// One stroke of a sculpt brush on a voxel terrain, as the editor (155) and its facade (135) call it. The kinds
    /// ActionDataVoxel holds (build, dig, flatten, surface, erosion, paint) run through it; smooth, roughen and
    /// rigidity change the iso values here. Every stroke records its chunks before and after through the recorder.
    /// </summary>
    public abstract class VoxelTerrainBrushImpl
    {
        /// <summary>
        /// The stroke centre in block coordinates. EditIsoValues offsets from it block by block.
        /// </summary>
        protected Vector3i position;
        /// <summary>
        /// Only size.x sets the edit radius in EditIsoValues. The whole vector goes to the action
        /// types.
        /// </summary>
        protected Vector3 size;
        protected BrushShape shape;

        protected VoxelTerrainBrushImpl(Vector3i position, Vector3 size, BrushShape shape)
        {
            this.position = position;
            this.size = size;
            this.shape = shape;
        }

        /// <summary>
        /// The meaning of isoValueDelta depends on the brush: strength for build and dig, a 0..1
        /// weight for smooth and rigidity, and the random amplitude for roughen.
        /// </summary>
        public abstract void DoBrush(VoxelTerrain terrain, IActionRecorder actionRecorder, float isoValueDelta, int textureIndex);

        /// <summary>
        /// The hit data must be set before Do. The current raycast hit equals the first hit because
        /// a stroke has one point.
        /// </summary>
        protected static void Run(ActionDataBase action, VoxelTerrain terrain, Vector3 hitPos, Vector3 normal)
        {
            action.m_hitPos = hitPos;
            action.m_firstRaycastHit = new RaycastHit { point = hitPos, normal = normal };
            action.m_raycastHit = action.m_firstRaycastHit;
            action.Do(terrain);
        }

        /// <summary>
        /// Gives each block of the brush (a cube, or the ball inside it) inside the map the iso value newIso computes
        /// from the values before the stroke, records the chunks around the change and rebuilds their meshes.
        /// </summary>
        protected void EditIsoValues(VoxelTerrain terrain, IActionRecorder actionRecorder, int textureIndex, Func<Vector3i, float, float> newIso)
        {
            // The radius in blocks is half of size.x in block units, rounded, with a minimum of 1.
            // For example, a size.x of six block sizes gives range 3, and any tiny brush still
            // covers radius 1, a 3×3×3 cube.
            int range = Mathf.Max(1, Mathf.RoundToInt(size.x / 2.0f / VoxelMap.BlockSize));
            Vector3i worldMin = Vector3i.zero, worldMax = Vector3i.zero;
            // Blocks outside the terrain's extent are skipped, so a stroke at the edge is clipped
            // instead of growing the map.
            terrain.GetTerrainExtension(ref worldMin, ref worldMax);
            var changes = new Dictionary<Vector3i, float>();
            var chunks = new HashSet<Vector3i>();
            for (int x = -range; x <= range; x++)
                for (int y = -range; y <= range; y++)
                    for (int z = -range; z <= range; z++)
                    {
                        // A sphere keeps offsets whose squared length is at most range². For range
                        // 1 that is the centre and its 6 face neighbours, 7 blocks against the
                        // cube's 27.
                        if (shape == BrushShape.Sphere && x * x + y * y + z * z > range * range) continue;
                        var block = position + new Vector3i(x, y, z);
                        if (block.x < worldMin.x || block.x > worldMax.x || block.y < worldMin.y || block.y > worldMax.y
                            || block.z < worldMin.z || block.z > worldMax.z) continue;
                        // Every newIso call runs before any write, so neighbour means are taken
                        // from pre-stroke values. Writing inside this loop would let later blocks
                        // see already-smoothed neighbours.
                        float iso = Iso(terrain, block);
                        float value = newIso(block, iso);
                        // Exact float comparison. Blocks that come out identical are neither
                        // written nor recorded.
                        if (value == iso) continue;
                        changes[block] = value;
                        // Only chunks with a written block join the snapshot, even though
                        // neighbour reads may cross into other chunks.
                        chunks.Add(VoxelMap.BlockPosToChunkPos(block));
                    }
            // A stroke with no change records nothing and skips the rebuild.
            if (changes.Count == 0) return;
            var chunkList = new List<Vector3i>(chunks);
            // The before snapshot has to precede the writes and the after snapshot follow them.
            // Together they make the stroke undoable.
            actionRecorder.AddDragActionBefore(chunkList);
            foreach (var change in changes)
            {
                var chunkPos = VoxelMap.BlockPosToChunkPos(change.Key);
                var local = VoxelMap.BlockPosToLocalBlockPos(change.Key);
                // With IsHoldTextrue set, each block keeps its existing texture. Otherwise it
                // takes the stroke's textureIndex.
                int texture = TerrainMgr.Instance.IsHoldTextrue ? terrain.GetTexIdex(chunkPos, local) : textureIndex;
                terrain.SetBlockIsoValue(chunkPos, local, change.Value, texture);
            }
            actionRecorder.AddDragActionAfter(chunkList);
            // One rebuild after all the writes, not one per block.
            terrain.UpdateVoxelMap(false, false);
        }

        protected static float Iso(VoxelTerrain terrain, Vector3i block)
        {
            return terrain.GetBlockIsoValueNotCreate(VoxelMap.BlockPosToChunkPos(block), VoxelMap.BlockPosToLocalBlockPos(block));
        }

        /// <summary>The mean iso value of the block and its 26 neighbours.</summary>
        protected static float NeighbourMean(VoxelTerrain terrain, Vector3i block)
        {
            float sum = 0;
            for (int x = -1; x <= 1; x++)
                for (int y = -1; y <= 1; y++)
                    for (int z = -1; z <= 1; z++)
                        sum += Iso(terrain, block + new Vector3i(x, y, z));
            // Always divides by 27, the centre included. For example, centre 1 with all neighbours
            // 0 gives 1/27, about 0.037.
            return sum / 27f;
        }
    }

    /// <summary>Raises (dig false) or lowers (dig true) the ground under the brush.</summary>
    public class VoxelTerrainBuildBrushImpl : VoxelTerrainBrushImpl
    {
        private readonly bool dig;
        public VoxelTerrainBuildBrushImpl(Vector3i position, Vector3 size, BrushShape shape, bool dig) : base(position, size, shape) { this.dig = dig; }

        public override void DoBrush(VoxelTerrain terrain, IActionRecorder actionRecorder, float isoValueDelta, int textureIndex)
        {
            // Dig chooses ActionDataType.Dig and anything else Build, with isoValueDelta passed as
            // the strength.
            new ActionDataVoxel(actionRecorder, position, size, textureIndex, dig ? ActionDataType.Dig : ActionDataType.Build, shape, isoValueDelta).Do(terrain);
        }
    }

    /// <summary>
    /// Simply passes dig through, so constructing this with dig false builds.
    /// </summary>
    public class VoxelTerrainDigBrushImpl : VoxelTerrainBuildBrushImpl
    {
        public VoxelTerrainDigBrushImpl(Vector3i position, Vector3 size, BrushShape shape, bool dig) : base(position, size, shape, dig) { }
    }

    /// <summary>Pulls each block's iso value towards the mean of its neighbours by the weight (0..1): bumps and pits even out.</summary>
    public class VoxelTerrainSmoothBrushImpl : VoxelTerrainBrushImpl
    {
        /// <summary>
        /// The shapeless overload uses a cube.
        /// </summary>
        public VoxelTerrainSmoothBrushImpl(Vector3i position, Vector3 hitPos, Vector3 size) : base(position, size, BrushShape.Cube) { }
        public VoxelTerrainSmoothBrushImpl(Vector3i position, Vector3 hitPos, Vector3 size, BrushShape shape) : base(position, size, shape) { }

        public override void DoBrush(VoxelTerrain terrain, IActionRecorder actionRecorder, float isoValueDelta, int textureIndex)
        {
            // Weight 0 leaves every value equal, so nothing is written; weight 1 replaces each
            // value with its mean. For example, iso 1, mean 0.4 and weight 0.5 give 0.7.
            float weight = Mathf.Clamp01(isoValueDelta);
            EditIsoValues(terrain, actionRecorder, textureIndex, (block, iso) => Mathf.Lerp(iso, NeighbourMean(terrain, block), weight));
        }
    }

    /// <summary>The opposite of smoothing: pushes each block's iso value away from its neighbours' mean, sharpening edges.</summary>
    public class VoxelTerrainRigidityBrushImpl : VoxelTerrainBrushImpl
    {
        public VoxelTerrainRigidityBrushImpl(Vector3i position, Vector3 hitPos, Vector3 size, Vector3 normal) : base(position, size, BrushShape.Cube) { }

        public override void DoBrush(VoxelTerrain terrain, IActionRecorder actionRecorder, float isoValueDelta, int textureIndex)
        {
            float weight = Mathf.Clamp01(isoValueDelta);
            // Nothing is clamped. For example, iso 1, mean 0.4 and weight 0.5 give 1.3.
            EditIsoValues(terrain, actionRecorder, textureIndex, (block, iso) => iso + (iso - NeighbourMean(terrain, block)) * weight);
        }
    }

    /// <summary>Adds a random amount (up to the delta either way) to each block's iso value near the surface.</summary>
    public class VoxelTerrainRoughenBrushImpl : VoxelTerrainBrushImpl
    {
        public VoxelTerrainRoughenBrushImpl(Vector3i position, Vector3 size) : base(position, size, BrushShape.Cube) { }

        public override void DoBrush(VoxelTerrain terrain, IActionRecorder actionRecorder, float isoValueDelta, int textureIndex)
        {
            EditIsoValues(terrain, actionRecorder, textureIndex, (block, iso) =>
                Mathf.Abs(iso) < 1f ? iso + UnityEngine.Random.Range(-isoValueDelta, isoValueDelta) : iso);
        }
    }

    /// <summary>Flattens the ground under the brush to the brush height at the hit position.</summary>
    public class VoxelTerrainHorizontalBrushImpl : VoxelTerrainBrushImpl
    {
        private readonly float brushHeight;
        private readonly Vector3 hitPos;
        public VoxelTerrainHorizontalBrushImpl(Vector3i position, Vector3 size, BrushShape shape, float brushHeight, Vector3 hitPos) : base(position, size, shape)
        {
            this.brushHeight = brushHeight;
            this.hitPos = hitPos;
        }

        public override void DoBrush(VoxelTerrain terrain, IActionRecorder actionRecorder, float isoValueDelta, int textureIndex)
        {
            // Flattening passes an upward normal, so the brush height acts as a horizontal plane.
            var action = new ActionDataVoxel(actionRecorder, position, size, textureIndex, ActionDataType.Horizontal, shape, isoValueDelta) { m_brushHeight = brushHeight };
            Run(action, terrain, hitPos, Vector3.up);
        }
    }

    /// <summary>Flattens the ground along the surface under the brush (the hit position and normal).</summary>
    public class VoxelTerrainSurfaceBrushImpl : VoxelTerrainBrushImpl
    {
        private readonly float brushHeight;
        private readonly Vector3 hitPos, normal;
        public VoxelTerrainSurfaceBrushImpl(Vector3i position, Vector3 size, BrushShape shape, float brushHeight, Vector3 hitPos, Vector3 normal) : base(position, size, shape)
        {
            this.brushHeight = brushHeight;
            this.hitPos = hitPos;
            this.normal = normal;
        }

        public override void DoBrush(VoxelTerrain terrain, IActionRecorder actionRecorder, float isoValueDelta, int textureIndex)
        {
            // Unlike flattening, this passes the surface's own hit normal.
            var action = new ActionDataVoxel(actionRecorder, position, size, textureIndex, ActionDataType.Surface, shape, isoValueDelta) { m_brushHeight = brushHeight };
            Run(action, terrain, hitPos, normal);
        }
    }

    /// <summary>Erodes the ground with the erosion stamp texture.</summary>
    public class VoxelTerrainErosionBrushImpl : VoxelTerrainBrushImpl
    {
        private readonly Vector3 normal;
        private readonly Texture2D texture;
        public VoxelTerrainErosionBrushImpl(Vector3i position, Vector3 size, Vector3 normal, Texture2D texture) : base(position, size, BrushShape.Cube)
        {
            this.normal = normal;
            this.texture = texture;
        }

        public override void DoBrush(VoxelTerrain terrain, IActionRecorder actionRecorder, float isoValueDelta, int textureIndex)
        {
            var action = new ActionDataVoxel(actionRecorder, position, size, textureIndex, ActionDataType.Erosion, shape, isoValueDelta)
            { texture = texture, angle = BrushHelper.GetRandomEronsionAngle() };
            // The hit point is the world position of the brush's block, not a raycast point.
            Run(action, terrain, VoxelMap.BlockPosToWorldPos(position), normal);
        }
    }

    /// <summary>Paints the blocks under the brush with a texture.</summary>
    public class VoxelTerrainMaterialBrushImpl
    {
        protected Vector3i position;
        protected Vector3 size;
        protected BrushShape shape;
        /// <summary>
        /// Only the decorate subclasses relay the action's placement id here. Plain paint never
        /// raises it.
        /// </summary>
        public System.Action<string> _OnPlaceRandomDecorationCallBack;

        public VoxelTerrainMaterialBrushImpl(Vector3i position, Vector3 size, BrushShape shape)
        {
            this.position = position;
            this.size = size;
            this.shape = shape;
        }

        /// <summary>updateMesh is what the callers pass for a plain paint; painting always refreshes the chunks' textures.</summary>
        public virtual void DoBrush(VoxelTerrain terrain, IActionRecorder actionRecorder, int textureIndex, bool updateMesh)
        {
            // updateMesh is not passed to the action.
            new ActionDataVoxel(actionRecorder, position, size, textureIndex, ActionDataType.Paint, shape).Do(terrain);
        }
    }

    /// <summary>Paints and scatters the chosen decorations at random under the brush.</summary>
    public class VoxelTerrainMaterialRaDecorateImpl : VoxelTerrainMaterialBrushImpl
    {
        protected readonly Vector3 hitPos;
        protected readonly RaycastHit firstHit;
        protected readonly RandomDecorationPlaceInfo placeInfo;
        protected readonly Bounds bounds;

        public VoxelTerrainMaterialRaDecorateImpl(Vector3i position, Vector3 size, BrushShape shape, Vector3 hitPos, RaycastHit firstHit,
            RandomDecorationPlaceInfo placeInfo, Bounds bounds) : base(position, size, shape)
        {
            this.hitPos = hitPos;
            this.firstHit = firstHit;
            this.placeInfo = placeInfo;
            this.bounds = bounds;
        }

        /// <summary>
        /// The subclasses differ only in this type and share DoBrush.
        /// </summary>
        protected virtual ActionDataType Type { get { return ActionDataType.PaintAndDecorate; } }

        public override void DoBrush(VoxelTerrain terrain, IActionRecorder actionRecorder, int textureIndex, bool updateMesh)
        {
            var action = new ActionDataVoxel(actionRecorder, position, size, textureIndex, Type, shape, placeInfo, bounds)
            { m_hitPos = hitPos, m_firstRaycastHit = firstHit, m_raycastHit = firstHit };
            // The field is read when the action fires, so a handler attached after DoBrush started
            // still receives it, and a null field simply drops the id.
            action._OnPlaceRandomDecorationCallBack += guid => _OnPlaceRandomDecorationCallBack?.Invoke(guid);
            action.Do(terrain);
        }
    }

    /// <summary>Paints and clears the scattered decorations under the brush.</summary>
    public class VoxelTerrainMaterialClearDecorateImpl : VoxelTerrainMaterialRaDecorateImpl
    {
        public VoxelTerrainMaterialClearDecorateImpl(Vector3i position, Vector3 size, BrushShape shape, Vector3 hitPos, RaycastHit firstHit,
            RandomDecorationPlaceInfo placeInfo, Bounds bounds) : base(position, size, shape, hitPos, firstHit, placeInfo, bounds) { }

        protected override ActionDataType Type { get { return ActionDataType.PaintAndClearDecorate; } }
    }

    /// <summary>
    /// One stroke of a sculpt brush on a height-map terrain. Build, dig, flatten, surface, erosion and paint run
    /// through ActionDataHeightMap; smooth, roughen and rigidity change the heights of the cells under the brush here.
    /// </summary>
    public abstract class HeightMapTerrainBrushImpl
    {
        protected Vector3i position;
        protected Vector3 size;
        protected BrushShape shape;

        protected HeightMapTerrainBrushImpl(Vector3i position, Vector3 size, BrushShape shape)
        {
            this.position = position;
            this.size = size;
            this.shape = shape;
        }

        public abstract void DoBrush(HeightMapTerrain terrain, IActionRecorder actionRecorder, float isoValueDelta);

        /// <summary>Gives each height-map cell under the brush the height newHeight computes (from all the cells' heights), recorded.</summary>
        protected void EditHeights(HeightMapTerrain terrain, IActionRecorder actionRecorder, Func<Vector3, Dictionary<Vector2i, float>, float> newHeight)
        {
            // Halves the position per axis and truncates toward zero. For example, (7,3,-3)
            // becomes (3,1,-1).
            var center = new Vector3i((int)(position.x * 0.5f), (int)(position.y * 0.5f), (int)(position.z * 0.5f));
            // Rounds up, so size.x 2.3 gives radius 3.
            int radius = Mathf.CeilToInt(size.x);
            var heights = new List<Vector3>(); var c1 = new List<Color>(); var c2 = new List<Color>(); var ids = new List<int>();
            Vector3i min = Vector3i.zero;
            // Each Vector3 in heights carries the cell x and z plus its height in y. The same
            // lists serve as the before snapshot.
            terrain.GetControlMapForCube(center, radius, ref heights, ref min, ref c1, ref c2, ref ids);
            actionRecorder.AddDragActionBefore(heights, c1, c2, ids);
            var byCell = new Dictionary<Vector2i, float>();
            // A snapshot of the pre-stroke heights, so every newHeight call sees old neighbour
            // values.
            foreach (var h in heights) byCell[new Vector2i((int)h.x, (int)h.z)] = h.y;
            // All cells are written first, then one ProcessImmediately call follows.
            foreach (var h in heights) terrain.SetHeightMapValue((int)h.x, (int)h.z, newHeight(h, byCell), false);
            terrain.ProcessImmediately(true);
            // Fresh lists are created because GetControlMapForCube fills the ref lists it is
            // given. Reusing the old ones would mix in before-data or alter the recorded snapshot.
            heights = new List<Vector3>(); c1 = new List<Color>(); c2 = new List<Color>(); ids = new List<int>();
            terrain.GetControlMapForCube(center, radius, ref heights, ref min, ref c1, ref c2, ref ids);
            actionRecorder.AddDragActionAfter(heights, c1, c2, ids);
        }

        protected static float NeighbourMean(Vector3 cell, Dictionary<Vector2i, float> byCell)
        {
            float sum = 0; int n = 0;
            for (int x = -1; x <= 1; x++)
                for (int z = -1; z <= 1; z++)
                {
                    float h;
                    if (byCell.TryGetValue(new Vector2i((int)cell.x + x, (int)cell.z + z), out h)) { sum += h; n++; }
                }
            // Averages only cells present in the snapshot, the cell itself included. A corner cell
            // averages 4 cells, and with none present the cell keeps its own height.
            return n == 0 ? cell.y : sum / n;
        }
    }

    public class HeightMapTerrainBuildBrushImpl : HeightMapTerrainBrushImpl
    {
        private readonly bool dig;
        public HeightMapTerrainBuildBrushImpl(Vector3i position, Vector3 size, bool dig, BrushShape shape) : base(position, size, shape) { this.dig = dig; }

        public override void DoBrush(HeightMapTerrain terrain, IActionRecorder actionRecorder, float isoValueDelta)
        {
            // Height-map sculpting always passes texture index 0.
            new ActionDataHeightMap(actionRecorder, position, size, 0, dig ? ActionDataType.Dig : ActionDataType.Build, shape, isoValueDelta).Do(terrain);
        }
    }

    public class HeightMapTerrainDigBrushImpl : HeightMapTerrainBuildBrushImpl
    {
        /// <summary>
        /// Like the voxel version, this just forwards dig.
        /// </summary>
        public HeightMapTerrainDigBrushImpl(Vector3i position, Vector3 size, bool dig, BrushShape shape) : base(position, size, dig, shape) { }
    }

    public class HeightMapTerrainSmoothBrushImpl : HeightMapTerrainBrushImpl
    {
        public HeightMapTerrainSmoothBrushImpl(Vector3i position, Vector3 size) : base(position, size, BrushShape.Cube) { }
        public HeightMapTerrainSmoothBrushImpl(Vector3i position, Vector3 size, BrushShape shape) : base(position, size, shape) { }

        public override void DoBrush(HeightMapTerrain terrain, IActionRecorder actionRecorder, float isoValueDelta)
        {
            float weight = Mathf.Clamp01(isoValueDelta);
            // For example, height 2, mean 1 and weight 0.25 give 1.75.
            EditHeights(terrain, actionRecorder, (cell, byCell) => Mathf.Lerp(cell.y, NeighbourMean(cell, byCell), weight));
        }
    }

    public class HeightMapTerrainRigidityBrushImpl : HeightMapTerrainBrushImpl
    {
        public HeightMapTerrainRigidityBrushImpl(Vector3i position, Vector3 size) : base(position, size, BrushShape.Cube) { }

        public override void DoBrush(HeightMapTerrain terrain, IActionRecorder actionRecorder, float isoValueDelta)
        {
            float weight = Mathf.Clamp01(isoValueDelta);
            // For example, height 2, mean 1 and weight 0.25 give 2.25. The result is not clamped.
            EditHeights(terrain, actionRecorder, (cell, byCell) => cell.y + (cell.y - NeighbourMean(cell, byCell)) * weight);
        }
    }

    /// <summary>Raises each cell by the roughen texture's grey value there (random where there is no texture), times the delta.</summary>
    public class HeightMapTerrainRoughenBrushImpl : HeightMapTerrainBrushImpl
    {
        private readonly Texture2D texture;
        public HeightMapTerrainRoughenBrushImpl(Vector3i position, Vector3 size, Texture2D texture) : base(position, size, BrushShape.Cube) { this.texture = texture; }

        public override void DoBrush(HeightMapTerrain terrain, IActionRecorder actionRecorder, float isoValueDelta)
        {
            EditHeights(terrain, actionRecorder, (cell, byCell) =>
            {
                float noise = texture != null && texture.width > 0
                    ? texture.GetPixel(Mathf.Abs((int)cell.x) % texture.width, Mathf.Abs((int)cell.z) % texture.height).grayscale * 2 - 1
                    : UnityEngine.Random.Range(-1f, 1f);
                return cell.y + noise * isoValueDelta;
            });
        }
    }

    public class HeightMapTerrainHorizontalBrushImpl : HeightMapTerrainBrushImpl
    {
        private readonly float brushHeight;
        public HeightMapTerrainHorizontalBrushImpl(Vector3i position, Vector3 size, BrushShape shape, float brushHeight) : base(position, size, shape) { this.brushHeight = brushHeight; }

        public override void DoBrush(HeightMapTerrain terrain, IActionRecorder actionRecorder, float isoValueDelta)
        {
            // The flatten target comes from brushHeight. Its meaning is left to
            // ActionDataHeightMap.
            new ActionDataHeightMap(actionRecorder, position, size, 0, ActionDataType.Horizontal, shape, isoValueDelta) { m_brushHeight = brushHeight }.Do(terrain);
        }
    }

    public class HeightMapTerrainSurfaceBrushImpl
    {
        private readonly Vector3i position;
        private readonly Vector3 size, hitPos, normal;
        private readonly BrushShape shape;
        public HeightMapTerrainSurfaceBrushImpl(Vector3i position, Vector3 size, BrushShape shape, Vector3 hitPos, Vector3 normal)
        {
            this.position = position; this.size = size; this.shape = shape; this.hitPos = hitPos; this.normal = normal;
        }

        public void DoBrush(HeightMapTerrain terrain, IActionRecorder actionRecorder)
        {
            // No strength is passed; the surface comes from the hit point and normal set below.
            var action = new ActionDataHeightMap(actionRecorder, position, size, 0, ActionDataType.Surface, shape);
            action.m_hitPos = hitPos;
            action.m_firstRaycastHit = new RaycastHit { point = hitPos, normal = normal };
            action.Do(terrain);
        }
    }

    public class HeightMapTerrainErosionBrushImpl : HeightMapTerrainBrushImpl
    {
        private readonly Texture2D texture;
        public HeightMapTerrainErosionBrushImpl(Vector3i position, Vector3 size, Texture2D texture) : base(position, size, BrushShape.Cube) { this.texture = texture; }

        public override void DoBrush(HeightMapTerrain terrain, IActionRecorder actionRecorder, float isoValueDelta)
        {
            new ActionDataHeightMap(actionRecorder, position, size, 0, ActionDataType.Erosion, shape, isoValueDelta)
            { texture = texture, angle = BrushHelper.GetRandomEronsionAngle() }.Do(terrain);
        }
    }

    public class HeightMapTerrainMaterialBrushImpl
    {
        protected Vector3i position;
        protected Vector3 size;
        protected BrushShape shape;
        public System.Action<string> _OnPlaceRandomDecorationCallBack;

        public HeightMapTerrainMaterialBrushImpl(Vector3i position, Vector3 size, BrushShape shape)
        {
            this.position = position; this.size = size; this.shape = shape;
        }

        public virtual void DoBrush(HeightMapTerrain terrain, IActionRecorder actionRecorder, int textureIndex)
        {
            // Paints with textureIndex. This is the only height-map action here that takes a real
            // texture index.
            new ActionDataHeightMap(actionRecorder, position, size, textureIndex, ActionDataType.Paint, shape).Do(terrain);
        }
    }

    public class HeightMapTerrainMaterialRaDecorateImpl : HeightMapTerrainMaterialBrushImpl
    {
        protected readonly Vector3 hitPos;
        protected readonly RaycastHit firstHit;
        protected readonly RandomDecorationPlaceInfo placeInfo;
        protected readonly Bounds bounds;

        public HeightMapTerrainMaterialRaDecorateImpl(Vector3i position, Vector3 size, BrushShape shape, Vector3 hitPos, RaycastHit firstHit,
            RandomDecorationPlaceInfo placeInfo, Bounds bounds) : base(position, size, shape)
        {
            this.hitPos = hitPos; this.firstHit = firstHit; this.placeInfo = placeInfo; this.bounds = bounds;
        }

        protected virtual ActionDataType Type { get { return ActionDataType.PaintAndDecorate; } }

        public override void DoBrush(HeightMapTerrain terrain, IActionRecorder actionRecorder, int textureIndex)
        {
            // placeInfo and bounds drive where decorations are placed or cleared.
            var action = new ActionDataHeightMap(actionRecorder, position, size, textureIndex, Type, shape, placeInfo, bounds)
            { m_hitPos = hitPos, m_firstRaycastHit = firstHit, m_raycastHit = firstHit };
            action._OnPlaceRandomDecorationCallBack += guid => _OnPlaceRandomDecorationCallBack?.Invoke(guid);
            action.Do(terrain);
        }
    }

    public class HeightMapTerrainMaterialClearDecorateImpl : HeightMapTerrainMaterialRaDecorateImpl
    {
        public HeightMapTerrainMaterialClearDecorateImpl(Vector3i position, Vector3 size, BrushShape shape, Vector3 hitPos, RaycastHit firstHit,
            RandomDecorationPlaceInfo placeInfo, Bounds bounds) : base(position, size, shape, hitPos, firstHit, placeInfo, bounds) { }

        /// <summary>
        /// Changing only the type turns the placing stroke into a clearing one.
        /// </summary>
        protected override ActionDataType Type { get { return ActionDataType.PaintAndClearDecorate; } }
    }
}
