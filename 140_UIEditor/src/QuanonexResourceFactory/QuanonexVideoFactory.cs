/*
 * Factory for ".mp4" files that builds a VideoPlayerControl aimed at the file, while
 * QuanonexControlFactory.Handle does placement and canvas setup.
 */
using System.Collections.Generic;
using Autofac;
using Common._3dpControl;
using VideoPlayerControl;

namespace UIEditor.QuanonexResourceFactory
{
    [Register(ServiceType = typeof(IQuanonexResourceFactory))]
    class QuanonexVideoFactory : QuanonexControlFactory
    {
        private static readonly List<string> extensions;

        static QuanonexVideoFactory()
        {
            extensions = new List<string>
            {
                ".mp4",
            };
        }

        protected override List<string> GetExtensionList()
        {
            return extensions;
        }

        protected override IControl InitializeControl(string filePath)
        {
            var control = Common._3dpControl.Control.CreateWithSkin("VideoPlayerControl");
            // Throws InvalidCastException if the skin produces another control type. Here the path
            // is only stored on the control.
            var videoControl = (VideoPlayerControl.VideoPlayerControl)control;
            videoControl.Path = filePath;
            return control;
        }
    }
}
