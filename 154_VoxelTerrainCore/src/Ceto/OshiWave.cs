using UnityEngine;
using UnityEngine.Rendering;


namespace VoxelTerrainCore.Ceto
{
    /** The pass to be applied to the overlay waves. */
    public enum OVERLAY_PASS
    {
        /// <summary>
        /// HEIGHT is 0; the later passes are numbered by their position.
        /// </summary>
        HEIGHT = 0,     /**< Apply the overlay waves to the heigh of the water. */
        NORMAL,         /**< Apply the overlay waves to the normals of the water. */
        FOAM,           /**< Apply the overlay waves to the foam to the water. */
        CLIP            /**< Clip the water where the overlay waves are. */
    }

    /** The overlay mask mode, mask is a black white map that defines a mask of where to apply waves based on their overlay waves. */ 
    public enum OVERLAY_MASK_MODE
    {
        /// <summary>
        /// WAVES is 0, so by default the overlay waves are not applied.
        /// </summary>
        WAVES = 0,      /**< Only the FFT waves will be used in the mask. Overlay waves won't be applied at all. */
        OVERLAY,        /**< Only the overlay waves will be used in the mask. FFT waves will be completely flat. */
        WAVES_AND_OVERLAY,  /**< The FFT waves are attenuated, the overlay waves are added over the FFT waves. */
        WAVES_AND_OVERLAY_BLEND  /**< A linear blend is the FFT waves and overlay waves */
    }

    /// <summary>
    /// Copying this struct shares the same WaveOverlay reference, and the u and v values are copied
    /// with it.
    /// </summary>
    public struct QueryableOverlayResult
    {
        public WaveOverlay overlay;
        public float u;
        public float v;
    }

    /** The map size of the overlay buffers, a smaller buffer wil result in lower accuarcy of overlay waves. */
    public enum OVERLAY_MAP_SIZE
    {
        /// <summary>
        /// Sizes run from largest to smallest and DOUBLE is 0, so a zeroed setting picks the
        /// biggest maps. At a water resolution of 256, DOUBLE gives 512. FULL_HALF gives 512 for
        /// height and 128 for the other maps, HALF gives 128 and QUARTER 64.
        /// </summary>
        DOUBLE = 0,     /**< Each map will be rendered to at double the full water resolution. Considered ultra resolution. Lower detail of other water features. */
        FULL_HALF,      /**< The overlay height map will be rendered at ultra res. Other overlay maps will be half resolution. */
        FULL,           /**< Each map will be rendered to at the full water resolution. Maximum detail of all water features. */
        HALF,           /**< Each map will be rendered at half the full water resolution. This will halve the detail of all render water features. */
        QUARTER         /**< Each map will be rendered at quarter the resolution of the water. Not recommended. */
    }

    /**
     * An interface for providing a time value. Can be used to modify and freeze the time used for displacement.
     */
    public interface IOceanTime
    {
        /// <summary>
        /// The interface only reads the time; any freezing or scaling is done inside the
        /// implementation.
        /// </summary>
        float Now { get; }
    }

    /**
     * An interface for projections. Projections define how screen space is translated to world space. To allow
     * for the oceans grid mesh to follow the camera and provide an infinite ocean look.
     */
    public interface IProjection
    {
        /**
         * Update the supplied camera based on the camera data and projection of the current selected scene camera.
         * @param cam The camera to update.
         * @param data Data to assist in performing the projection.
         * @param projectSceneView True means to project the scene view camera instead of the main camera.
         */
        void UpdateProjection(Camera cam, CameraData data, bool projectSceneView);

        /**
         * If true the projection will be perform twice, the first pass replaces the viewport for the nearly clip plane.
         * The second pass replaces the viewport for the far clip plane.
         * @return True to use double projection, false otherwise.
         */
        bool IsDouble { get; }
    }

    /* namespace VoxelTerrainCore.Ceto */
}
