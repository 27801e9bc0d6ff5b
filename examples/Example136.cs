/*
 * Drives NAudioPlayer's singleton through steps given on the command line. It opens the file once,
 * then walks the steps in order, sleeping for any step that parses as seconds and otherwise
 * calling play, pause, stop or dispose. With only a file given, a default script plays it, waits
 * its length plus half a second, and disposes.
 */
using System;
using System.Globalization;
using System.Threading;
using Text2Audio;

namespace Examples
{
    // mono out/Examples.exe 136 FILE [play|pause|stop|dispose|SECONDS]...   (default: play, the file's length + 0.5 s, dispose)
    // Opens FILE (WAV; MP3 needs Windows' ACM) with 136's NAudioPlayer and runs the steps in order; the audio output
    // stand-in (stubs/WinMM) reports what reaches the device.
    public static class Example136
    {
        public static int Run(string[] args)
        {
            if (args.Length == 0)
            {
                Console.Error.WriteLine("usage: mono out/Examples.exe 136 FILE [play|pause|stop|dispose|SECONDS]...");
                return 2;
            }
            NAudioPlayer player = NAudioPlayer.Instance;
            player.OpenFile(args[0]);
            // The file stays at index 0 in both cases, so the loop starting at 1 reads either list
            // the same way; a 3.2 s file gives play, "3.7", dispose.
            string[] steps = args.Length > 1 ? args : new[] { args[0], "play", (Length(args[0]) + 0.5).ToString(CultureInfo.InvariantCulture), "dispose" };
            for (int i = 1; i < steps.Length; i++)
            {
                double seconds;
                // Invariant culture makes "1.5" parse the same in any locale; the sleep truncates
                // to whole milliseconds, so 0.25 sleeps 250 ms.
                if (double.TryParse(steps[i], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
                {
                    Thread.Sleep((int)(seconds * 1000));
                    continue;
                }
                Console.WriteLine("> " + steps[i]);
                switch (steps[i])
                {
                    case "play": player.Play(); break;
                    case "pause": player.Pause(); break;
                    case "stop": player.Stop(); break;
                    case "dispose": player.Dispose(); break;
                    // An unknown step ends the run with exit code 2, and the steps after it never
                    // run.
                    default: Console.Error.WriteLine("unknown step " + steps[i]); return 2;
                }
            }
            return 0;
        }

        private static double Length(string file)
        {
            try
            {
                using (var reader = new NAudio.Wave.AudioFileReader(file)) return reader.TotalTime.TotalSeconds;
            }
            catch (Exception)
            {
                // An unreadable file counts as length 0, so the default script waits only 0.5 s.
                return 0;
            }
        }
    }
}
