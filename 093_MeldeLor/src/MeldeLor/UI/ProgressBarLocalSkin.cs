/*
 * Skins a progress bar by loading two sprites from the Progress_@1x package, one for the
 * Background child and one for Fill Area/Fill, each assigned in its load callback.
 */
using System;
using MeldeLor.UI.Skin.Core;
using UnityEngine;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    public class ProgressBarLocalSkin : ISkinSuite
    {
        public string DefaultIdentifier { get; set; }= "Progress_@1x";//皮肤包名

        public ProgressSkinDefine ProgressSkinDefine = new ProgressSkinDefine();//皮肤数据

        /// <summary>
        ///   <para>Replace the build-in display sprite of the progress bar under the specified game object.</para>
        /// </summary>
        /// <param name="target">Operation object.</param>
        public void Apply(GameObject target)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }

            SkinSuiteUtility.Load(this.DefaultIdentifier, this.ProgressSkinDefine.Background, 
                (Action<Sprite>) (sprite => target.transform.Find("Background").GetComponent<Image>().sprite = sprite));
            SkinSuiteUtility.Load(this.DefaultIdentifier, this.ProgressSkinDefine.Fill,
                (Action<Sprite>) (sprite => target.transform.Find("Fill Area/Fill").GetComponent<Image>().sprite = sprite));
        }
    }
}
