/*
 * Resolves input-specific role and camera controllers from the shared container by device-type
 * key, and exposes one lazily created factory instance. Each Create method returns null without
 * resolving when the key is not one of the two known strings or has no registration for that
 * interface.
 */
using SRInputDeviceLib;
using Autofac;
using Tomato;
using SRInputInteractiveLib;
using UnityEngine;

/// <summary>
/// Hands out input-specific controllers keyed by device type; only the keys "SRUnityInput" and
/// "BraribexViveInput" are recognised.
/// </summary>
public class SRSubstanceFactory
{
    public IMinoLixMainInput CreateCamera(string strDeviceType)
    {
        // Returns the main input instance held statically by SRVLInputManager.
        return SRVLInputManager.deviceMainInput;
    }

    public ISRRpgRole CreateRPG(string strDeviceType)
    {
        ISRRpgRole rpg = null;
        // Checking IsRegisteredWithKey first avoids the exception ResolveKeyed throws for an
        // unregistered key. The string comparison is ordinal and case-sensitive. Whether the
        // result is a new or a shared object depends on how the key was registered.
        if (strDeviceType == "SRUnityInput" && DependencyInjection.Container.IsRegisteredWithKey<ISRRpgRole>("SRUnityInput"))
        {
            rpg = DependencyInjection.Container.ResolveKeyed<ISRRpgRole>("SRUnityInput");
        }
        else if (strDeviceType == "BraribexViveInput" && DependencyInjection.Container.IsRegisteredWithKey<ISRRpgRole>("BraribexViveInput"))
        {
            rpg = DependencyInjection.Container.ResolveKeyed<ISRRpgRole>("BraribexViveInput");
        }
        return rpg;
    }

    public ISRCameraControl CreateCameraCtrl(string strDeviceType)
    {
        ISRCameraControl camera = null;
        // Uses the same key-and-registration check as CreateRPG, this time for the camera
        // controller interface.
        if (strDeviceType == "SRUnityInput" && DependencyInjection.Container.IsRegisteredWithKey<ISRCameraControl>("SRUnityInput"))
        {
            camera = DependencyInjection.Container.ResolveKeyed<ISRCameraControl>("SRUnityInput");
        }
        else if (strDeviceType == "BraribexViveInput" && DependencyInjection.Container.IsRegisteredWithKey<ISRCameraControl>("BraribexViveInput"))
        {
            camera = DependencyInjection.Container.ResolveKeyed<ISRCameraControl>("BraribexViveInput");
        }
        return camera;
    }

    public ISRRpgRoleControl CreateRPGCtrl(string strDeviceType)
    {
        ISRRpgRoleControl rpg = null;
        // Follows the same pattern for the role controller interface, so callers must handle a
        // null result.
        if (strDeviceType == "SRUnityInput" && DependencyInjection.Container.IsRegisteredWithKey<ISRRpgRoleControl>("SRUnityInput"))
        {
            rpg = DependencyInjection.Container.ResolveKeyed<ISRRpgRoleControl>("SRUnityInput");
        }
        else if (strDeviceType == "BraribexViveInput" && DependencyInjection.Container.IsRegisteredWithKey<ISRRpgRoleControl>("BraribexViveInput"))
        {
            rpg = DependencyInjection.Container.ResolveKeyed<ISRRpgRoleControl>("BraribexViveInput");
        }
        return rpg;
    }


    public ISRCameraControl m_camerCtrl;
    public ISRRpgRoleControl m_rpgCtrl;

    /// <summary>
    /// Backing field for Instance. It is created on the first read of Instance and reused after
    /// that.
    /// </summary>
    private static SRSubstanceFactory m_instance;
    public static SRSubstanceFactory Instance
    {
        get
        {
            if (m_instance != null)
            {
                return m_instance;
            }
            m_instance = new SRSubstanceFactory();
            return m_instance;
        }
    }
}
