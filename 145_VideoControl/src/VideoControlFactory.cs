using System;
using Autofac;
using Common._3dpControl;
using MeldeLor.UI;
using UICommon._3dpControl;
using UnityEngine;
using UnityEngine.UI;
using VideoControl.Module;

namespace VideoControl
{
    /// <summary>
    /// Makes the 视音频 control: a RawImage video surface with the hover/full-screen behaviour, on which VideoControl
    /// sets itself up (its player and control bar).
    /// </summary>
    [Register(typeof(IControlFactory), VideoInfo.ControlSign)]
    internal class VideoControlFactory : IControlFactory
    {
        public IControl Create()
        {
            var go = DependencyInjection.Container.Resolve<ICreator>().CreateUIElementRoot(VideoInfo.ControlSign, new Vector2(320, 180));
            go.AddComponent<RawImage>();
            go.AddComponent<VideoHoverBehaviour>();
            return Mount(go);
        }

        public IControl Mount(GameObject controlTemplate)
        {
            if (controlTemplate == null)
                throw new ArgumentNullException("controlTemplate");
            return controlTemplate.AddComponentAndInitialize<VideoControl>();
        }
    }
}
