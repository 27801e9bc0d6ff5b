using System;
using System.Globalization;
using System.Linq;
using MicrophoneCompl;
using UnityEngine;

namespace Examples
{
    // mono out/Examples.exe 043 [interval] < samples.txt   (the sound reaching the microphone: 44.1 kHz samples, -1..1)
    // Starts the microphone, feeds it the samples, runs frames (1/60 s each) and prints every volume
    // report; then stops and destroys the receiver.
    public static class Example043
    {
        public static int Run(string[] args)
        {
            float interval = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 0f;
            float[] sound = Console.In.ReadToEnd().Split((char[])null, StringSplitOptions.RemoveEmptyEntries)
                .Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();

            MicrophoneManager.Instance.Initialize("DefaultDevice", error => Console.WriteLine("error: " + error));
            MicrophoneManager.Instance.StartReceiveVolumn(interval, volume =>
                Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "frame {0} t={1:0.000}s volume {2:0.000}", Time.frameCount, Time.time, volume)));
            Microphone.SimulateInput(Microphone.devices[0], sound);
            PlayerLoopRunner.RunFrames((int)Math.Ceiling(sound.Length / (44100f / 60f)) + 1);

            MicrophoneManager.Instance.StopReceiveVolumn();
            PlayerLoopRunner.RunFrames(2);
            MicrophoneManager.Instance.DestroyVolumnReceiver();
            PlayerLoopRunner.RunFrames(1);
            Console.WriteLine("stopped; VolumnReceiver object " + (GameObject.Find("VolumnReceiver") == null ? "destroyed" : "still there"));
            return 0;
        }
    }
}
