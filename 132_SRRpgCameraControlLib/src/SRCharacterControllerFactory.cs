/*
 * Resolves any requested character controller from the dependency container and returns it with
 * enabled set to false.
 */
using UnityEngine;

namespace SRRpgCameraControlLib
{
    [Autofac.Register(Singleton = true)]
    class SRCharacterControllerFactory : ISRCharacterControllerFactory
    {
        public T CreateCharacterController<T>() where T : class, ISRCharacterController
        {
            T ctrl = Autofac.ResolutionExtensions.Resolve<T>(Autofac.DependencyInjection.Container);
            ctrl.enabled = false;
            return ctrl;
        }
    }
}
