/*
 * An editor-side post-processing component that hands the animation progress it receives to an
 * external property animation controller; it writes and reads no filter data.
 */
using UnityEngine;
using System;

namespace PostProcessing.Common
{
    [Serializable]
    public class PPAnimatorEditorComponent : PostProcessingComponent
    {
        public IPropertyAnimationController PropertyAniCtl;
        public PostProcessingFilterData postProcessingFilterData;

        public override PostProcessingFilterData Serialize()
        {
            return null;
        }

        public override void Deserialize(PostProcessingFilterData persistenceData)
        {
        }

        public override void SetRunTime(float time)
        {
            base.SetRunTime(time);
            // PostProcessingProduct.Run calls this with progress, RunTime divided by
            // AnimatorTotalTime.
            if (PropertyAniCtl != null)
            {
                PropertyAniCtl.Run(time);
            }
            else
            {
                Debug.Log("PPAnimatorEditorComponent SetRunTime PropertyAniCtl is null!");
            }
        }
    }
}
