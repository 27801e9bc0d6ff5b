/*
 * Inspector-assignable Unity event whose listeners receive a UrlResponse.
 */
using System;
using UnityEngine.Events;
namespace CEF
{
    [Serializable]
    public class OnUrlResponseEvent :  UnityEvent<UrlResponse>
    {

    }
}
