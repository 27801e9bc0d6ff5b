/*
 * Mounts a control template GameObject, returning the resulting IControl.
 */
using Common._3dpControl;
using UnityEngine;

namespace UICommon._3dpControl
{
    public interface IStandardControlMounter
    {
        IControl Mount(GameObject controlTemplate);
    }
}
