/*
 * Resolves a camera rig by key from the Autofac container, checking registration first so that an
 * unknown name yields null instead of a resolution exception.
 */
using Autofac;

namespace SRRpgCameraControlLib
{
    [Register(Singleton = true)]
    class SRCameraRigFactory : ISRCameraRigFactory
    {
        public ISRCameraRig Create(string cameraRigName)
        {
            ISRCameraRig camRig = null;
            if (DependencyInjection.Container.IsRegisteredWithKey<ISRCameraRig>(cameraRigName))
            {
                camRig = DependencyInjection.Container.ResolveKeyed<ISRCameraRig>(cameraRigName);
            }
            return camRig;
        }
    }
}
