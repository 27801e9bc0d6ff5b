/*
 * Inspector-assignable Unity event whose listeners receive an int and a string.
 */
using System;
using UnityEngine.Events;
namespace CEF
{
    [Serializable]
    public class OnReceiveCopyDataEvent : UnityEvent<int, string>
    {

    }
}
