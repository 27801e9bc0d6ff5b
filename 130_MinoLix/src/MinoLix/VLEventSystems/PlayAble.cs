/*
 * Starts the playback input module on the configured default device when that device is enabled,
 * and stops it again. The configuration is resolved from the dependency-injection container on
 * each Play call.
 */
using CustomTypeInterface;
using Autofac;
using SRInputDeviceLib;
using SRInputEventSystemLib;

namespace MinoLix.VLEventSystems
{
    public class PlayAble : IPlayable
    {
        public void Play()
        {
            var config = DependencyInjection.Container.Resolve<IMinoLixConfigManager>();
            if (config != null)
            {
                config.InitDevicePartsConfig(null);
                string device = config.GetDefaultDevice.defaultDevice;
                // When the default device is disabled, Play returns without starting anything.
                if(config.GetDefaultDevice.enable)
                    SREventFacade.PlaybackInputModule.StartSystem(device, "");
            }
        }

        public void Stop()
        {
            SREventFacade.PlaybackInputModule.StopSystem();
        }

        public void Pause()
        {
            
        }

        public void Resume()
        {
            
        }
    }
}
