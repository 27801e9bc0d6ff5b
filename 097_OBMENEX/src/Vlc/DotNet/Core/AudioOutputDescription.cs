/*
 * Wraps one entry of libvlc's native audio output list as a managed object, and flattens that
 * native linked list into a List. Each entry keeps the manager and the media player instance, so
 * its Devices collection can query that output's devices.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Vlc.DotNet.Core.Interops;
using Vlc.DotNet.Core.Interops.Signatures;

namespace Vlc.DotNet.Core
{
    public sealed class AudioOutputDescription
    {
        private VlcManager myManager;
        private VlcMediaPlayerInstance myMediaPlayerInstance;

        public string Name { get; private set; }
        public string Description { get; private set; }

        internal AudioOutputDescription(string name, string description, VlcManager manager, VlcMediaPlayerInstance mediaPlayerInstance)
        {
            Name = name;
            Description = description;
            myManager = manager;
            myMediaPlayerInstance = mediaPlayerInstance;

            // Devices is built eagerly here, with this description as its owner.
            Devices = new AudioOutputDevices(this, manager, myMediaPlayerInstance);
        }

        /// <summary>
        /// Recurses along NextAudioOutputDescription, marshaling each native node into the
        /// structure, and stops at a zero pointer. The list keeps native order with the head first,
        /// and the recursion depth equals the list length.
        /// </summary>
        internal static List<AudioOutputDescription> GetSubOutputDescription(AudioOutputDescriptionStructure module, VlcManager manager, VlcMediaPlayerInstance mediaPlayerInstance)
        {
            List<AudioOutputDescription> modules = new List<AudioOutputDescription>();

            modules.Add(new AudioOutputDescription(module.Name, module.Description, manager, mediaPlayerInstance));

            if (module.NextAudioOutputDescription != IntPtr.Zero)
            {
                List<AudioOutputDescription> subModules = GetSubOutputDescription(
                    (AudioOutputDescriptionStructure)Marshal.PtrToStructure(module.NextAudioOutputDescription, typeof(AudioOutputDescriptionStructure)), manager, mediaPlayerInstance);
                modules.AddRange(subModules);
            }
            return modules;
        }

        public AudioOutputDevices Devices
        {
            get;
            private set;
        }
    }
}
