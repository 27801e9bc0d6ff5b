/*
 * Fluent fade setup: either a UI Image or a Material can be the target, each with a duration and
 * end value.
 */
using UnityEngine.UI;
using UnityEngine;

namespace SRRpgCameraControlLib
{
    public interface ICameraFadeActionPerformance : IActionPerformance
    {
        ICameraFadeActionPerformance SetFadeTarget(Image image, float duringtime, float endvalue);
        ICameraFadeActionPerformance SetFadeTarget(Material material, float duringtime, float endvalue);
    }
}
