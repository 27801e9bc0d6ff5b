/*
 * Camera action contracts: every action has Play, Stop and OnProcess, fade actions add ShowEffect,
 * and sequence actions add KillAll and DoInSert so other actions can be nested inside them.
 */
using UnityEngine;
using UnityEngine.UI;
using MinoLix.Core;
using MinoLix.VLEventSystems;
using MinoLix.Controller;
using SRInputEventSystemLib;

namespace SRTransitionsLib
{
    /// <summary>
    /// Event signature that carries a single ICameraAction.
    /// </summary>
    public delegate void SeuqcenActionEvent(ICameraAction endCareamAction);

    public interface ICameraAction
    {
        void Play();
        void Stop();
        void OnProcess();
    }

    #region 实体Action
    public interface IFadeAction : ICameraAction
    {
        bool ShowEffect();
    }
    #endregion

    #region SequenceAction
    public interface ISequenceAction : ICameraAction
    {
        void KillAll();
        void DoInSert(ICameraAction cameraAction); 
    }
    #endregion
}
