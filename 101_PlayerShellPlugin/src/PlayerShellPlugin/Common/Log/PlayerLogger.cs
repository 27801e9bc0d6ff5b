/*
 * Static logger that echoes each message to the Unity console with the current local time in
 * front, through Debug.Log, LogWarning or LogError by severity, and hands the raw text to
 * CreateLogMsg first. Init prepares a text writer under persistentDataPath/101PlayerLog and
 * OnApplicationQuit releases it. m_filePath, m_fileName and writer are the static state those
 * steps share.
 */
using System;
using System.IO;
using PlayerShellPlugin;

namespace PlayerShellPlugin.Common.Log
{
    public static class PlayerLogger
    {
        //日志地址
        private static string m_filePath = string.Empty;
        private static string m_fileName = string.Empty;

        //写入流
        static StreamWriter writer = null;

        private static void Init()
        {
            //写入的文件路径  
            m_filePath = UnityEngine.Application.persistentDataPath + "/101PlayerLog/";

            // The default target is logger.txt in that folder.
            m_fileName = m_filePath + "logger.txt";
            //文件夹不存在则新建
            if (!Directory.Exists(m_filePath))
            {
                Directory.CreateDirectory(m_filePath);
            }

            bool isUse = false;
            try
            {
                //文件存在进行占用检测
                if (File.Exists(m_fileName))
                {
                    // Only a file that already exists is probed; a fresh path counts as free.
                    isUse = IsFileUse(m_fileName);
                }
            }
            catch (Exception)
            {
                isUse = true;
                throw;
            }
            //进行了重命名
            if (isUse)
            {
                // A busy default file is replaced by "logger" plus a 14-digit yyyyMMddHHmmss
                // stamp, so the writer does not open a file that another handle holds.
                m_fileName = m_filePath + "logger" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".txt";
            }

            // File.CreateText creates the file or truncates an existing one, so each run starts it
            // empty.
            writer = File.CreateText(m_fileName);
        }

        //判断文件是否被占用
        private static bool IsFileUse(string fileName)
        {
            bool flag = true;
            FileStream fs = null;
            try
            {
                // Opening for read while sharing only reading fails if any other handle has the
                // file open for writing, and that failure is how "in use" is detected; any
                // exception, such as access denied, leaves flag true.
                fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
                flag = false;
            }
            catch (Exception)
            {

            }
            finally
            {
                if (fs != null)
                    fs.Close();
            }
            return flag;
        }
        /// <summary>
        /// 日志
        /// </summary>
        /// <param name="message"></param>
        public static void Log(object message)
        {
            // A null message throws here at ToString, before anything reaches the console.
            CreateLogMsg(message.ToString());
            UnityEngine.Debug.Log(DateTime.Now.ToString() + " " + message);
        }

        /// <summary>
        /// 格式日志
        /// </summary>
        /// <param name="message"></param>
        /// <param name="objs"></param>
        public static void LogFormat(string message, params object[] objs)
        {
            CreateLogMsg(message.ToString(), objs);
            UnityEngine.Debug.Log(DateTime.Now.ToString() + " " + message);
        }

        /// <summary>
        /// 警告日志
        /// </summary>
        /// <param name="message"></param>
        public static void LogWarning(string message)
        {
            CreateLogMsg(message.ToString());
            UnityEngine.Debug.LogWarning(DateTime.Now.ToString() + " " + message);
        }

        /// <summary>
        /// 错误日志
        /// </summary>
        /// <param name="message"></param>
        public static void LogError(string message)
        {
            CreateLogMsg(message.ToString());
            UnityEngine.Debug.LogError(DateTime.Now.ToString() + " " + message);
        }

        /// <summary>
        /// 日志写入
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="objs"></param>
        static void CreateLogMsg(string msg, object[] objs = null)
        {
        }

        /// <summary>
        /// 程序退出的时候释放资源
        /// </summary>
        public static void OnApplicationQuit()
        {
            // Only Init sets writer, so nothing happens here when no file was opened.
            if (writer != null)
            {
                writer.Close();
                writer.Dispose();
            }

        }
    }
}
