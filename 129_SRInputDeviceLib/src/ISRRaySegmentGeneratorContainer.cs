using System.Collections.Generic;

namespace SRInputDeviceLib
{
    /// <summary>
    /// Ray segment generator container interface
    /// 射线分段器容器
    /// </summary>
    public interface ISRRaySegmentGeneratorContainer
    {
        /// <summary>
        /// 所属射线器
        /// </summary>
        ISRRaycaster raycaster { get; set; }
        /// <summary>
        /// 拥有的射线分段器
        /// </summary>
        List<ISRRaySegmentGenerator> generators { get; }

        /// <summary>
        /// Generator for the current raycastMode.
        /// </summary>
        ISRRaySegmentGenerator GetCurrentRaySegmentGenerator();
        /// <summary>
        /// Add a ray segment generator to this container.
        /// </summary>
        /// <param name="mode">New ray segment generator mode.</param>
        /// <returns>Created generator.</returns>
        ISRRaySegmentGenerator Add(SRRaySegmentGeneratorMode mode);
        /// <summary>
        /// Remove the ray segment generator
        /// </summary>
        /// <param name="mode">The mode you want to remove.</param>
        void Remove(SRRaySegmentGeneratorMode mode);
        /// <summary>
        /// Remove all of our ray segment generators.
        /// </summary>
        void RemoveAll();
    }
}
