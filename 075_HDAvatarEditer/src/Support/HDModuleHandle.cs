using System;
using System.Collections.Generic;
using System.Reflection;
using HDAvatarEditer;
using Tomato.Modularity;
using Welrazo.MessageHelper;

namespace HDAvatarEditer
{
    /// <summary>What a module's initialization reports for one step (HDAvatarPlugin_InitModuleFinished).</summary>
    public class InitResultInfo
    {
        public string Name;
        public bool IsSuccess;
        public string Error;
    }
}

namespace HDAvartarModule
{
    /// <summary>
    /// The HD-avatar plug-in module, loaded on demand as "HDAvatarPlugin" (101's CharacterInit, 073's character factory
    /// type): its initialization makes the resource manager (ResMgr: the role styles and the resources they name) and
    /// reports "HDAvatarPlugin_InitModuleFinished" with the result of each step. The character code reaches the
    /// resource manager, the load timing (ModuleTime) and the switches through the static members.
    /// </summary>
    [Module(ModuleName = "HDAvatarPlugin", OnDemand = true)]
    public class HDModuleHandle : IModule
    {
        public const string InitFinishedMessage = "HDAvatarPlugin_InitModuleFinished";

        /// <summary>Prints each role's load timings.</summary>
        public static bool IsDebugRoleTime = false;

        /// <summary>Keeps loaded assets in the resource cache between roles.</summary>
        public static bool IsLoadResChe = true;

        public static HDResMgr ResMgr = new HDResMgr();
        public static DebugModuleTime ModuleTime = new DebugModuleTime();

        public static Version GetCurAssemblyVersion()
        {
            return Assembly.GetExecutingAssembly().GetName().Version;
        }

        public void Initialize(object parameter)
        {
            var results = ResMgr.Init();
            MessageHelper.BroadcastMsg(InitFinishedMessage, results);
        }
    }
}
