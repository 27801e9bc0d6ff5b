using System.Collections.Generic;

namespace ResTransfer.Upload
{
    /// <summary>
    /// The state of each create or update of ResUploadMgr, by the resource data's ResTaskID: a task is registered in
    /// Request at its first check and forgotten when its flow deletes it. Nothing in the tree aborts a task, so the
    /// checks (before the upload and after it) pass for every running flow.
    /// </summary>
    public class ResTaskMgr
    {
        private static readonly ResTaskMgr s_Instance = new ResTaskMgr();
        public static ResTaskMgr Instance { get { return s_Instance; } }

        private readonly Dictionary<string, ResUploadStatus> m_Tasks = new Dictionary<string, ResUploadStatus>();

        public bool CheckResTaskIsRequest(string taskId)
        {
            lock (m_Tasks)
            {
                ResUploadStatus status;
                if (!m_Tasks.TryGetValue(taskId, out status))
                    m_Tasks[taskId] = status = ResUploadStatus.Request;
                return status == ResUploadStatus.Request;
            }
        }

        public void DelResTask(string taskId)
        {
            lock (m_Tasks) m_Tasks.Remove(taskId);
        }
    }
}
