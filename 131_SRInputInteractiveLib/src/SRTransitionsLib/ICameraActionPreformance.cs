/*
 * Fluent setup contracts over IActionPerformance: a path action takes a target, points, a duration
 * and an ease; a fade takes an Image or a Material, a duration and an end value; a sequence kills
 * or inserts actions. Each setter returns its own interface, so the calls chain.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SRTransitionsLib
{
    public interface ICameraActionPreformance : IActionPerformance
    {
        ICameraActionPreformance SetTarget(GameObject target, List<Vector3> paths, float duringtime);

        ICameraActionPreformance SetEase(Ease easetype);
    }

    public interface ICameraFadeActionPerformance : IActionPerformance
    {
        ICameraFadeActionPerformance SetFadeTarget(Image image, float duringtime, float endvalue);

        ICameraFadeActionPerformance SetFadeTarget(Material material, float duringtime, float endvalue);
    }

    public interface ICameraSequenceActionPerformance : IActionPerformance
    {
        ICameraSequenceActionPerformance KillAll();

        ICameraSequenceActionPerformance DoInsert(IActionPerformance cameraAction);
    }
}
