/*
 * Defines two skin suites. TabControlSkinSuite registers a nested skin for each option toggle,
 * each page container and the two navigation buttons of a TabControl. TabControlOptionSkinSuite
 * turns its OptionSkinDefine into a UnityToggleSkin for one toggle, and TabControl also applies it
 * directly when a page is added.
 */
using Autofac;
using MeldeLor.UI;
using Tomato.Exceptions;
using UICommon._3dpControl;
using UnityEngine;
using UnityImage;
using UnityToggle;
using UnityButton;
using Image = UnityEngine.UI.Image;

namespace TabControl
{
    [Register(typeof(SkinSuiteBase), typeof(TabControl))]
    public class TabControlSkinSuite : SkinSuiteBase
    {
        public override string DefaultIdentifier { get; set; } = "551a702d-d671-41c1-bcc8-dc1f42052220";

        protected override void OnApply(GameObject target)
        {
            // The lists are enumerated at apply time, so pages added afterwards are not covered
            // until the suite is applied again.
            var tabcontrol = target.GetComponent<TabControl>();
            foreach (var toggle in tabcontrol.OptionList)
            {
                this.RegisterAsSkin(toggle.gameObject, new TabControlOptionSkinSuite());
            }
            foreach (var containerControl in tabcontrol.ContainerList)
            {
                this.RegisterAsSkin(containerControl.gameObject, new ContainerControl.ContainerSkinSuite());
            }
            // A single UnityButtonSkinSuite is registered for both navigation buttons together.
            this.RegisterAsSkin(new[]{
                tabcontrol.PreviousIndexBtn.gameObject,
                tabcontrol.NextIndexBtn.gameObject
            }, new UnityButtonSkinSuite());
        }
    }

    /// <summary>
    /// 选项Toggle控件的皮肤, 与标签页无绑定关系
    /// </summary>
    class TabControlOptionSkinSuite : SkinSuiteBase
    {
        /// <summary>
        /// Uses the same identifier string as TabControlSkinSuite, and this value is passed on to
        /// the UnityToggleSkin.
        /// </summary>
        public override string DefaultIdentifier { get; set; } = "551a702d-d671-41c1-bcc8-dc1f42052220";
        public OptionSkinDefine OptionSkinDefine = new OptionSkinDefine();

        protected override void OnApply(GameObject target)
        {
            // Normal maps to Background and Selected maps to Checkmark, while Highlight, Disable
            // and Pressed pass through under the same names.
            var skin = new UnityToggleSkin
            {
                DefaultIdentifier = this.DefaultIdentifier,
                Background = this.OptionSkinDefine.Normal,
                Checkmark = this.OptionSkinDefine.Selected,
                Highlight = this.OptionSkinDefine.Highlight,
                Disable = this.OptionSkinDefine.Disable,
                Pressed = this.OptionSkinDefine.Pressed
            };
            this.RegisterAsSkin(target, skin);
        }
    }
}
