/*
 * Skins the tab control's previous and next navigation buttons, found by path under
 * OptionContainer/Viewport/Navigation, with ordinary button skinning. The TabControlSkinDefine
 * field carries no settings.
 */
using UnityEngine;
using MeldeLor.UI.Skin.Core;
namespace MeldeLor.UI
{
    public class TabControlLocalSkinSuite : ISkinSuite
    {
        public TabControlSkinDefine TabControlSkinDefine=new TabControlSkinDefine();

        public string DefaultIdentifier { get; set; }

        public void Apply(GameObject target)
        {
            var left = target.transform.Find("OptionContainer/Viewport/Navigation/PreviousBtn").gameObject;
            var right = target.transform.Find("OptionContainer/Viewport/Navigation/NextBtn").gameObject;
            ButtonLocalSkinSuite localSkinSuite = new ButtonLocalSkinSuite();
            localSkinSuite.Apply(left);
            localSkinSuite.Apply(right);
        }
    }

    public class TabControlSkinDefine { }
}
