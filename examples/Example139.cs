/*
 * Runs one of two console demonstrations, chosen by the arguments. The config path reads two
 * config texts through ConfigReader. The internal path marks controls internal through the
 * DynamicControlSetter resolved from the container. The config path starts both reads, then runs
 * PlayerLoopRunner frames until a StreamingAssets callback has fired or ten seconds pass. The
 * internal path builds a small GameObject tree, applies the setter's calls and prints each
 * control's IsInternalControl.
 */
using System;
using System.Diagnostics;
using System.IO;
using Autofac;
using Common._3dpControl;
using UICommon._3dpControl;
using UnityEngine;

namespace Examples
{
    // mono out/Examples.exe 139 config RESOURCE FILE   reads a config from Resources (RESOURCE, no extension) and one from
    //                                                  StreamingAssets (FILE), through 139's ConfigReader
    // mono out/Examples.exe 139 internal               marks a control tree internal through the registered DynamicControlSetter
    public static class Example139
    {
        public static int Run(string[] args)
        {
            if (args.Length == 3 && args[0] == "config")
            {
                var reader = new ConfigReader();
                reader.ReadIniFromResource(args[1], t => Console.WriteLine("Resources/" + args[1] + ":\n" + t),
                    e => Console.WriteLine("Resources/" + args[1] + " failed: " + e));
                // Only the StreamingAssets callbacks set done, so the wait below ends on that read
                // and not on the Resources one.
                bool done = false;
                string file = Path.Combine(Application.streamingAssetsPath, args[2]);
                reader.ReadIniFromStreaming(file, t => { done = true; Console.WriteLine("StreamingAssets/" + args[2] + ":\n" + t); },
                    e => { done = true; Console.WriteLine("StreamingAssets/" + args[2] + " failed: " + e); });
                // The read is awaited by running player-loop frames. Exit code 1 means ten seconds
                // passed without either StreamingAssets callback firing.
                var clock = Stopwatch.StartNew();
                while (!done && clock.Elapsed.TotalSeconds < 10) PlayerLoopRunner.RunFrame();
                return done ? 0 : 1;
            }
            if (args.Length == 1 && args[0] == "internal")
            {
                DependencyInjection.Init();
                var setter = DependencyInjection.Container.Resolve<DynamicControlSetter>();
                var panel = new GameObject("Panel");
                var label = new GameObject("Label");
                var decor = new GameObject("Decor");
                label.transform.SetParent(panel.transform);
                decor.transform.SetParent(panel.transform);
                // Decor gets no Control component; the SetInternal call on it further down
                // exercises that case.
                var controls = new[] { panel.AddComponentAndInitialize<Control>(), label.AddComponentAndInitialize<Control>() };
                // The whole tree is marked before the panel alone is cleared, so the printout
                // shows what SetInternal on a parent does to its children's flags.
                setter.SetAllChildInternal(panel, true);
                setter.SetInternal(panel, false);
                foreach (var control in controls)
                    Console.WriteLine(PlayerLoopRunner.PathOf(control.gameObject) + " internal: " + control.IsInternalControl);
                // A NotSupportedException from the setter for the component-less Decor is printed,
                // and the run still returns 0.
                try
                {
                    setter.SetInternal(decor, true);
                }
                catch (NotSupportedException e)
                {
                    Console.WriteLine(PlayerLoopRunner.PathOf(decor) + ": " + e.Message);
                }
                return 0;
            }
            Console.Error.WriteLine("usage: mono out/Examples.exe 139 config RESOURCE FILE | internal");
            return 2;
        }
    }
}
