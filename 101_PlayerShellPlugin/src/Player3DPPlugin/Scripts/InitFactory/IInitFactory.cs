/*
 * Contract for a coroutine that yields until one dependency module is ready.
 */
using System.Collections;
using System.Collections.Generic;
namespace Player3DPPlugin.Scripts.InitFactory
{
    public interface IInitFactory
    {
        IEnumerator WaitForInit();
    }
}
