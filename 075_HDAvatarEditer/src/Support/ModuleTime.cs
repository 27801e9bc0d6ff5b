using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace HDAvatarEditer
{
    /// <summary>One timed task of a role load (a download or a load), times in milliseconds since the role's start.</summary>
    public class CommonTime
    {
        public string taskname;
        public long beginTime;
        public long endTime;
        public long loadTime;
        public long size;
    }

    /// <summary>The timed load of one displacement map.</summary>
    public class LoadDmapTime : CommonTime
    {
    }

    /// <summary>The timings of one role's load, kept under the role's name.</summary>
    public class LoadRoleTime
    {
        public string guid;
        public long TotalTime;
        public List<CommonTime> DownloadTime = new List<CommonTime>();
        public List<CommonTime> LoadTime = new List<CommonTime>();
        public List<LoadDmapTime> LoadDmaps = new List<LoadDmapTime>();
    }

    /// <summary>The stopwatches role timing shares: GlobalSW times a whole role, startSW the tasks inside it.</summary>
    public class StopWatchTimer
    {
        public static readonly StopWatchTimer swTimer = new StopWatchTimer();
        public Stopwatch GlobalSW = new Stopwatch();
        public Stopwatch startSW = new Stopwatch();

        public void InitGlobalSW()
        {
            GlobalSW.Reset();
            GlobalSW.Start();
            startSW.Reset();
            startSW.Start();
        }
    }

    /// <summary>Role-load timing records (HDModuleHandle.ModuleTime), printed when HDModuleHandle.IsDebugRoleTime is on.</summary>
    public class DebugModuleTime
    {
        public enum RECORD_TYPE
        {
            DOWNLOAD,
            LOAD,
        }

        readonly Dictionary<string, LoadRoleTime> m_Roles = new Dictionary<string, LoadRoleTime>();

        public void CreateCurRoleTime(string roleName)
        {
            m_Roles[roleName ?? ""] = new LoadRoleTime { guid = roleName };
        }

        /// <summary>The record of a role, made on first use.</summary>
        public LoadRoleTime GetCurRole(string roleName)
        {
            LoadRoleTime time;
            if (!m_Roles.TryGetValue(roleName ?? "", out time))
                m_Roles[roleName ?? ""] = time = new LoadRoleTime { guid = roleName };
            return time;
        }

        public void StartRecord(string roleName, string taskName, RECORD_TYPE type)
        {
            var list = List(roleName, type);
            list.Add(new CommonTime { taskname = taskName, beginTime = StopWatchTimer.swTimer.startSW.ElapsedMilliseconds });
        }

        public void EndRecord(string roleName, string taskName, RECORD_TYPE type, long? size = null)
        {
            var task = List(roleName, type).LastOrDefault(t => t.taskname == taskName);
            if (task == null)
                return;
            task.endTime = StopWatchTimer.swTimer.startSW.ElapsedMilliseconds;
            task.loadTime = task.endTime - task.beginTime;
            task.size = size ?? 0;
        }

        /// <summary>Prints the role's timings (total, then each task).</summary>
        public void PrintModuleInitTime_NextFrame(string roleName)
        {
            var role = GetCurRole(roleName);
            UnityEngine.Debug.LogFormat("role {0} loaded in {1} ms", roleName, role.TotalTime);
            foreach (var t in role.DownloadTime.Concat(role.LoadTime))
                UnityEngine.Debug.LogFormat("  {0}: {1} ms ({2} bytes)", t.taskname, t.loadTime, t.size);
        }

        List<CommonTime> List(string roleName, RECORD_TYPE type)
        {
            var role = GetCurRole(roleName);
            return type == RECORD_TYPE.DOWNLOAD ? role.DownloadTime : role.LoadTime;
        }
    }
}
