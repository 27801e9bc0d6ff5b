/*
 * Lifecycle a content player follows: Init, then Play with a string and an object callback, then
 * Stop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PlayerShellPlugin.Scripts._3DPWarpper.Warppers
{
    public interface IWarpperFactory
    {
        IEnumerator Init();
        IEnumerator Play(string param,Action<GameObject> playCallback);
        void Stop();
    }
}
