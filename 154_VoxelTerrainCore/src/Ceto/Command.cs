using UnityEngine;
using UnityEngine.Rendering;

namespace VoxelTerrainCore.Ceto
{
    /// <summary>
    /// FULL is 0, HALF 1 and QUARTER 2, so a default value means full resolution. For a
    /// 1920-pixel-wide screen the buffer width is 1920, 960 or 480.
    /// </summary>
    public enum REFRACTION_RESOLUTION
    {
        FULL = 0,       /**< The refraction buffer is rendered at the screen resolution. */
        HALF,           /**< The refraction buffer is rendered at half the screen resolution. */
        QUARTER         /**< The refraction buffer is rendered at a quarter of the screen resolution. */
    }

    /// <summary>
    /// Same sizes as the refraction setting, but a distinct type, so a refraction value cannot be
    /// passed where a reflection one is expected without a cast.
    /// </summary>
    public enum REFLECTION_RESOLUTION
    {
        FULL = 0,       /**< The reflection buffer is rendered at the screen resolution. */
        HALF,           /**< The reflection buffer is rendered at half the screen resolution. */
        QUARTER         /**< The reflection buffer is rendered at a quarter of the screen resolution. */
    }

    /**
     * An interface for all command buffers for refraction.
     */
    public interface IRefractionCommand
    {
        /**
         * The resolution of the buffer to be rendered to.
         */
        REFRACTION_RESOLUTION Resolution
        {
            get;
            set;
        }

        /**
         * The camera event the command buffer is attached to.
         */
        CameraEvent Event
        {
            get;
            set;
        }

        /**
         * Create a new command buffer using the supplied camera.
         * @param cam The camera to use in the command buffer.
         * @return A new command buffer.
         */
        CommandBuffer Create(Camera cam);

        /**
         * Remove the supplied camera from the command buffer.
         * @param cam The camera to remove.
         */
        void Remove(Camera cam);

        /**
         * Remove all cameras from the command buffer.
         */
        void RemoveAll();

        /**
         * Checks to see if the command buffer has the supplied camera.
         * @return True if the supplied camera is in the command buffer, false otherwise.
         */
        bool Matches(Camera cam);
    }
}
