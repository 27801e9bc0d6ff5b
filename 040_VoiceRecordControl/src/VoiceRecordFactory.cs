/*
 * Builds and wires a VoiceRecordControl. Create gets a fresh template from VoiceRecordCreator and
 * passes it to Mount. Mount adds the control component, finds twelve child objects by fixed
 * hierarchy paths, and mounts each one through the control factory registered under the matching
 * key. Each Mount helper resolves its factory from the DependencyInjection container and returns
 * an IControl, which Mount casts to the concrete type of the target field.
 */
using Autofac;
using Common._3dpControl;
using MeldeLor.UI;
using System;
using Tomato.Exceptions;
using UICommon._3dpControl;
using UnityEngine;

namespace VoiceRecordControl
{
    /// <summary>
    /// Registered under the same key as VoiceRecordInfo.ControlType, so a lookup by that control
    /// type string reaches this factory.
    /// </summary>
    [Register(typeof(IControlFactory), "VoiceRecordControl")]
    public class VoiceRecordFactory : IControlFactory
    {
        public IControl Create()
        {
            VoiceRecordCreator creator = new VoiceRecordCreator();
            GameObject instance = creator.Create();
            return Mount(instance);
        }

        public IControl Mount(GameObject controlTemplate)
        {
            if (controlTemplate == null)
            {
                throw new ArgumentNullException("controlTemplate");
            }



            // The child fields are filled only after the component is added; VoiceRecordControl
            // first uses them in OnStart, not OnAwake.
            VoiceRecordControl record = controlTemplate.AddComponentAndInitialize<VoiceRecordControl>();
            // Transform.Find returns null for a missing path, so the template must contain every
            // path listed here or the .gameObject access throws.
            GameObject bottomtime = controlTemplate.transform.Find("Bottom/BottomTime/Time").gameObject;
            GameObject bottomtips = controlTemplate.transform.Find("Bottom/BottomTips/Tips").gameObject;

            GameObject bottompuretime = controlTemplate.transform.Find("Bottom/PureModeTime/Time").gameObject;
            GameObject bottompuretips = controlTemplate.transform.Find("Bottom/PureModeMic/Tips/Tips").gameObject;

            GameObject deletebutton = controlTemplate.transform.Find("Bottom/BottomOperate/Delete").gameObject;
            GameObject confirmbutton = controlTemplate.transform.Find("Bottom/BottomOperate/Confirm").gameObject;
            GameObject savebutton = controlTemplate.transform.Find("Bottom/BottomOperate/Save").gameObject;
            GameObject playtoggle = controlTemplate.transform.Find("Bottom/BottomOperate/Play").gameObject;
            GameObject recordtoggle = controlTemplate.transform.Find("Bottom/BottomOperate/Record").gameObject;
            // The mic icon and slider live under PureModeMic, which the skin suite leaves inactive
            // after applying.
            GameObject micicon = controlTemplate.transform.Find("Bottom/PureModeMic/Mic/MicIcon").gameObject;
            GameObject slider = controlTemplate.transform.Find("Bottom/PureModeMic/Mic/voiceSlider").gameObject;

            GameObject redline = controlTemplate.transform.Find("VisualView/VoiceVisual/PlayHead/line").gameObject;

       
            // Each cast assumes the keyed factory returns exactly that type; any other type makes
            // the cast throw InvalidCastException.
            record.BottomTimeText = (UnityText.UnityText)MountText(bottomtime);
            record.BottomTipsText = (UnityText.UnityText)MountText(bottomtips);
            record.BottomPureTimeText = (UnityText.UnityText)MountText(bottompuretime);
            record.BottomPureTipsText = (UnityText.UnityText)MountText(bottompuretips);
            record.DeleteButton = (UnityButton.UnityButton)MountButton(deletebutton);
            record.ConfirmButton = (UnityButton.UnityButton)MountButton(confirmbutton);
            record.SaveButton = (UnityButton.UnityButton)MountButton(savebutton);
            record.PlayToggle = (UnityToggle.UnityToggle)MountToggle(playtoggle);
            // The record control is mounted with the button factory, matching the UnityButton type
            // of its field.
            record.RecordToggle = (UnityButton.UnityButton)MountButton(recordtoggle);
            record.MicIcon = (UnityImage.UnityImage)MountImage(micicon);
            record.RedLine = (UnityImage.UnityImage)MountImage(redline);
            record.MicSlider = (PlayProgressControl.PlayProgressControl)MountSlider(slider);

            return record;
        }

        /// <summary>
        /// The five Mount helpers differ only in the registration key they resolve; the resolved
        /// factory does the actual mounting on the given object.
        /// </summary>
        public IControl MountButton(GameObject controlTemplate)
        {
            var factory = DependencyInjection
                .Container
                .ResolveKeyed<IControlFactory>("UnityButton");
            if (factory == null)
            {
                throw new NotFoundComponentException("controlFactory");
            }

            return factory.Mount(controlTemplate);
        }

        public IControl MountImage(GameObject controlTemplate)
        {
            var factory = DependencyInjection
                .Container
                .ResolveKeyed<IControlFactory>("UnityImage");
            if (factory == null)
            {
                throw new NotFoundComponentException("controlFactory");
            }

            return factory.Mount(controlTemplate);
        }

        public IControl MountToggle(GameObject controlTemplate)
        {
            var factory = DependencyInjection
                .Container
                .ResolveKeyed<IControlFactory>("UnityToggle");
            if (factory == null)
            {
                throw new NotFoundComponentException("controlFactory");
            }

            return factory.Mount(controlTemplate);
        }

        public IControl MountText(GameObject controlTemplate)
        {
            var factory = DependencyInjection
                .Container
                .ResolveKeyed<IControlFactory>("UnityText");
            if (factory == null)
            {
                throw new NotFoundComponentException("controlFactory");
            }

            return factory.Mount(controlTemplate);
        }

        public IControl MountSlider(GameObject controlTemplate)
        {
            var factory = DependencyInjection
                .Container
                .ResolveKeyed<IControlFactory>("PlayProgressControl");
            if (factory == null)
            {
                throw new NotFoundComponentException("controlFactory");
            }

            return factory.Mount(controlTemplate);
        }

    }
}
