/*
 * Declares the contract for a vision-range component: on top of ISRPerformance it takes a range
 * distance, a set of renderers, and district bounds keyed by GameObject, and it can be switched on
 * and off.
 */
using SRInputPerformanceLib;
using UnityEngine;

namespace SRInputInteractiveLib
{
    public interface ISRVisionRangeComponent : ISRPerformance
    {
        /// <summary>
        /// 设置视野范围的参数
        /// </summary>
        void SetVisionRangeDistance(float dis);
        bool RemoveRenderer(Renderer renderer);
        void AddRenderer(Renderer renderer);
        void SetCallBackOnceMore(bool able);
        void Enable(bool enble);//开机关机

        void AddDistrictBound(GameObject obj,Bounds bound);
        void RemoveDistrictBound(GameObject obj);
    }
}
