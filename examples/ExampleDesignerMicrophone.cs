using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Examples
{
    // The device side of the designer shell's microphone: "mic=FILE" (44.1 kHz samples, -1..1, blank-separated) is the
    // sound that reaches the stand-in microphone each time a recording starts, as 043's example feeds it.
    internal class DesignerMicrophone : MonoBehaviour
    {
        private float[] _sound;
        private bool _fed;

        public static void Feed(string file)
        {
            if (string.IsNullOrEmpty(file)) return;
            var feed = new GameObject("Microphone").AddComponent<DesignerMicrophone>();
            feed._sound = File.ReadAllText(file).Split((char[])null, StringSplitOptions.RemoveEmptyEntries)
                .Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
        }

        private void Update()
        {
            var recording = Microphone.IsRecording(null);
            if (recording && !_fed) Microphone.SimulateInput(null, _sound);
            _fed = recording;
        }
    }
}
