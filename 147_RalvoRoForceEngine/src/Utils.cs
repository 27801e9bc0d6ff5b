/*
 * Produces unique string ids from fresh random GUIDs in standard hyphenated form.
 */
using System;
using UnityEngine;
using RalvoRo.LabSystem;

namespace RalvoRo.ForceEngine
{
    static class Utils
    {
        public static string CreateGuid()
        {
            return Guid.NewGuid().ToString();
        }
    }
}
