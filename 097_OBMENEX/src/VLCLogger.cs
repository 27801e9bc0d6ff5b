using System.IO;
using System.Windows.Forms;
using System;

public class VLCLogger
{
	private static string m_filePath = string.Empty;
	private static string m_fileName = string.Empty;
	private static string m_line = "\r\n";

	//文件每一行的存储格式:  [2010-08-26 16:28:15] : 正在开启语音服务 
	private static FileStream m_fs = null;
	private static StreamWriter writer = null;

	/// <summary>
	/// 初始化
	/// </summary>
		private static void Init()
	{
		// The log folder is VLCLog, placed in the directory of the running executable (the first
		// command-line argument).
		m_filePath = new FileInfo(System.Environment.GetCommandLineArgs()[0]).Directory.FullName + "/VLCLog";

		m_fileName = m_filePath + "/logger.txt";

		//检查相对文件路径的文件夹是否存在，不存在则创建
		if (!Directory.Exists(m_filePath))
				Directory.CreateDirectory(m_filePath);
		// CreateText truncates an existing logger.txt, so every run starts with an empty log.
		// VLCLogger1 writes logger1.txt beside it. Failures here are thrown to the caller, outside
		// the try below.
		writer = File.CreateText(m_fileName);
	}
	
	/// <summary>
	/// 日志等级I
	/// </summary>
	public static void Log(object message)
	{
		// A null message throws here before anything is written.
		CreateLogMsg(message.ToString());
	}
	
	/// <summary>
	/// 日志等级I
	/// </summary>
	public static void LogFormat(string message, params object[] objs)
	{
		CreateLogMsg(message.ToString(), objs);
	}
	/// <summary>
	/// 日志等级W
	/// </summary>
	public static void LogWarning(string message)
	{
		CreateLogMsg(message.ToString());
	}
	/// <summary>
	/// 日志等级E
	/// </summary>
	public static void LogError(string message)
	{
		CreateLogMsg(message.ToString());
	}

    /// <summary>
    /// Unity does not call this, because the class is not a MonoBehaviour. writer is still null if
    /// nothing has been logged yet, and then this does nothing.
    /// </summary>
    public static void OnApplicationQuit(){
        if (writer == null)
            return;
        writer.Close();
        writer.Dispose();
    }
    	
	/// <summary>
	/// 生成日志信息
	/// </summary>
	private static void CreateLogMsg(string msg, object[] objs = null)
	{
		// When objs is given, the stamped line is used as the format string: LogFormat("x={0}", 5)
		// writes "[time] : x=5".
		string logMsg = string.Format("[{0}] : {1}", System.DateTime.Now.ToString(), msg);
		
		if (writer == null)
		{
			Init();
		}

		try
		{
			if (objs == null)
			{
				Console.WriteLine(logMsg);
				writer.WriteLine(logMsg);
			}
			else
			{
				Console.WriteLine(logMsg, objs);
				writer.WriteLine(logMsg, objs);
			}
			// Flushed after every line so entries reach disk even if the process dies. Write
			// errors are swallowed.
			writer.Flush();
			//清空缓冲区
		}
		catch (Exception)
		{

		}
	
	}
}
