/*
 * Wraps a single status string read from the status JSON key.
 */
using System;
using Newtonsoft.Json;

namespace PririNia
{
    [Serializable]
    public class TransUploadResult
    {
        [JsonProperty("status")] public string Status;
    }
}
