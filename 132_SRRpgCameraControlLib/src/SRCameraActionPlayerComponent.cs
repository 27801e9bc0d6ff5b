/*
 * Event component that holds one action performance. On each OnUpdate it calls the action's
 * OnProcess, which advances the action frame by frame. Init calls StartUpdate.
 */
using SRInputEventSystemLib;

namespace SRRpgCameraControlLib
{
    public class SRCameraActionPlayerComponent : SREventComponent, ISREventUpdateHandler
    {
        protected IActionPerformance cameraActionperformance { get; set; }

        public virtual void SetActionPerformance(IActionPerformance actionPerformance)
        {
            this.cameraActionperformance = actionPerformance;
        }

        public virtual IActionPerformance GetActionPerformance()
        {
            return this.cameraActionperformance;
        }

        public override void Destroy()
        {
        }

        public override void Init()
        {
            this.StartUpdate();
        }

        public override void process()
        {
        }

        public virtual void OnUpdate()
        {
            if (this.GetActionPerformance() != null)
            {
                var tAction = this.GetActionPerformance() as ICameraAction;
                // Performances that are not ICameraAction are held but never processed.
                tAction?.OnProcess();
            }
        }
    }
}
