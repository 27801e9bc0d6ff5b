using System;
using System.Collections.Generic;
using NDPluginsKit.TomatoModule;
using UIEditor;
using UnityEngine;

namespace Main
{
    /// <summary>
    /// The program's start, as a shell launches one product: the UI editor's bootstrapper builds the
    /// container from every [Register], finds every [Module] and initializes those that are not on
    /// demand; then each on-demand module named on the command line with `--load Name` is loaded.
    /// </summary>
    public static class Startup
    {
        [RuntimeInitializeOnLoadMethod]
        public static void Start()
        {
            Run(Environment.GetCommandLineArgs());
        }

        public static void Run(string[] args)
        {
            try
            {
                new UIEditorBootstrapper().Run();
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
            foreach (string moduleName in ModulesToLoad(args))
            {
                Bootstrapper.Instance.LoadModule(moduleName);
            }
        }

        private static IEnumerable<string> ModulesToLoad(string[] args)
        {
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--load")
                {
                    yield return args[++i];
                }
            }
        }
    }
}
