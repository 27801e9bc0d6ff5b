/*
 * Factory for audio files. It accepts ".ogg", ".mp3" and ".wav" and builds an AudioPlayerControl
 * pointed at the file, leaving placement and canvas setup to QuanonexControlFactory.Handle.
 */
using System.Collections.Generic;
using Autofac;
using AudioPlayerControl;
using Common._3dpControl;
using UnityEngine;

namespace UIEditor.QuanonexResourceFactory
{
    [Register(ServiceType = typeof(IQuanonexResourceFactory))]
    class QuanonexAudioFactory : QuanonexControlFactory
    {
        private static readonly List<string> extensions;

        static QuanonexAudioFactory()
        {
            // Matching uses List.Contains, so it is exact and case-sensitive: ".MP3" is not
            // accepted.
            extensions = new List<string>
            {
                ".ogg",
                ".mp3",
                ".wav"
            };
        }

        protected override List<string> GetExtensionList()
        {
            return extensions;
        }

        protected override IControl InitializeControl(string filePath)
        {
            var control = Common._3dpControl.Control.CreateWithSkin("AudioPlayerControl");
            // The cast throws InvalidCastException if the skin produces a different control type.
            var audioControl = (AudioPlayerControl.AudioPlayerControl)control;
            audioControl.FilePath = filePath;
            return control;
        }
    }
}
