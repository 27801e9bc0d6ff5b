/*
 * Event component that drives one camera action. Init calls StartUpdate, and each OnUpdate call
 * forwards to OnProcess of the held performance when it is an ICameraAction, which is what
 * advances the action and any sequence it heads. Destroy and process do nothing.
 */
using UnityEngine;
using SRInputEventSystemLib;


namespace SRTransitionsLib
{
    public class SRCameraActionPlayerComponent : SREventComponent, ISREventUpdateHandler
    {
        protected IActionPerformance cameraActionperformance{ get; set; }



        public virtual void SetActionPerformance(IActionPerformance actionPerformance)
        {
            cameraActionperformance = actionPerformance;
        }

        public  virtual IActionPerformance GetActionPerformance()
        {
            return cameraActionperformance;
        }

        public override void Destroy()
        {
        }

        public override void Init()
        {
            StartUpdate();
        }
        public override void process()
        {
        }


        public virtual void OnUpdate()
        {
            if (GetActionPerformance() != null)
            {
                ICameraAction cameraAction = GetActionPerformance() as ICameraAction;
                if(cameraAction!=null)
                cameraAction.OnProcess();
            }
        }
    }
}
