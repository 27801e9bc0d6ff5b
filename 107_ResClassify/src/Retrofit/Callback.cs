/*
 * Bundles two caller-set callbacks for a request: success receives a T response, error receives a
 * message string.
 */
using UnityEngine;
using Newtonsoft.Json;

namespace Retrofit
{
    public class Callback<T>
    {
        public delegate void OnRequestSuccessDelegate(T response);
        public delegate void OnRequestErrorDelegate(string error);
        public OnRequestErrorDelegate errorCB { get; set; }
        public OnRequestSuccessDelegate successCB { get; set; }
    }
}
