using System.IO;
using System.Windows.Forms;
using System;

public class VLCLogger1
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
		m_filePath = new FileInfo(System.Environment.GetCommandLineArgs()[0]).Directory.FullName + "/VLCLog";
		
		m_fileName = m_filePath + "/logger1.txt";
		
		//检查相对文件路径的文件夹是否存在，不存在则创建
		if (!Directory.Exists(m_filePath))
			Directory.CreateDirectory(m_filePath);
		// Opens logger1.txt and truncates it; VLCLogger keeps logger.txt open, so each has its own
		// file. Any error is thrown to the caller.
		writer = File.CreateText(m_fileName);
	}
	
	/// <summary>
	/// 日志等级I
	/// </summary>
	public static void Log(object message)
	{
		// Calling ToString on a null message throws before anything is logged.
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
	    /// Has to be called explicitly, because Unity sends no quit message to this class. It does
	    /// nothing if no log call has created the writer.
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
		// With objs, placeholders in msg are filled after the timestamp is added:
		// LogFormat("n={0}", 3) gives "[time] : n=3".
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
			// Each line is flushed right away, and any write exception is ignored.
			writer.Flush();
			//清空缓冲区
		}
		catch (Exception)
		{
			
		}
		
	}
}
