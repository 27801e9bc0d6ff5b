/*
 * Fluent sequence of performances: performances are inserted one at a time, and KillAll returns
 * the sequence.
 */
namespace SRRpgCameraControlLib
{
    public interface ICameraSequenceActionPerformance : IActionPerformance
    {
        ICameraSequenceActionPerformance KillAll();
        
        ICameraSequenceActionPerformance DoInsert(IActionPerformance cameraAction);
    }
}
