using System;
using System.Collections.Generic;
using Autofac;

namespace SRInputDeviceLib
{
    /// <summary>
    /// The parts of one device, each held under the interface it was added with (IMinoLixMainInput,
    /// IMinoLixKeyCode, IMinoLixGamePad, ISRCursor...), in the order added. Every device (MinoLixActor) gets its own.
    /// </summary>
    [Register]
    public class SRMinoLixPartsManager : IMinoLixPartsManager
    {
        private readonly List<KeyValuePair<Type, IMinoLixPart>> m_parts = new List<KeyValuePair<Type, IMinoLixPart>>();

        /// <summary>A null part is not added, nor a part already held under T.</summary>
        public void AddDevicePart<T>(IMinoLixPart part) where T : IMinoLixPart
        {
            if (part == null)
                return;
            foreach (var entry in m_parts)
            {
                if (entry.Key == typeof(T) && ReferenceEquals(entry.Value, part))
                    return;
            }
            m_parts.Add(new KeyValuePair<Type, IMinoLixPart>(typeof(T), part));
        }

        public void AddDevicePart<T>(T part) where T : IMinoLixPart
        {
            AddDevicePart<T>((IMinoLixPart)part);
        }

        /// <summary>
        /// Resolves T under the key (by default the active device's name, the key a device registers its parts
        /// under; unkeyed when nothing is registered under it), adds and returns it.
        /// </summary>
        public T AddDevicePart<T>(string key = null) where T : IMinoLixPart
        {
            key = key ?? SRVLInputManager.GetActiveDeviceName();
            T part = DependencyInjection.Container.IsRegisteredWithKey<T>(key)
                ? DependencyInjection.Container.ResolveKeyed<T>(key)
                : DependencyInjection.Container.Resolve<T>();
            AddDevicePart<T>((IMinoLixPart)part);
            return part;
        }

        /// <summary>Every part added under T; an empty list when there is none.</summary>
        public List<IMinoLixPart> GetDevicePartsByType<T>() where T : IMinoLixPart
        {
            var parts = new List<IMinoLixPart>();
            foreach (var entry in m_parts)
            {
                if (entry.Key == typeof(T))
                    parts.Add(entry.Value);
            }
            return parts;
        }

        /// <summary>The first part added under T, or null.</summary>
        public T GetDevicePartByType<T>() where T : IMinoLixPart
        {
            foreach (var entry in m_parts)
            {
                if (entry.Key == typeof(T))
                    return (T)entry.Value;
            }
            return default(T);
        }

        public List<IMinoLixPart> GetAllDeviceParts()
        {
            return m_parts.ConvertAll(entry => entry.Value);
        }

        public void RemoveDevicePart(IMinoLixPart devicePart)
        {
            m_parts.RemoveAll(entry => ReferenceEquals(entry.Value, devicePart));
        }

        public void ClearDevicePartList()
        {
            m_parts.Clear();
        }

        /// <summary>The key codes of every key-code part, each once, in the order the parts list them.</summary>
        public VLKeyCode[] GetVLKeyCode()
        {
            var codes = new List<VLKeyCode>();
            foreach (IMinoLixKeyCode part in GetDevicePartsByType<IMinoLixKeyCode>())
            {
                if (part.keyCodes == null)
                    continue;
                foreach (var code in part.keyCodes)
                {
                    if (!codes.Contains(code))
                        codes.Add(code);
                }
            }
            return codes.ToArray();
        }
    }
}
