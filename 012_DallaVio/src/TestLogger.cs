/*
 * Routes the chemistry engine's log output to the Unity console. The constructor installs this
 * instance as Logger.LoggerImpl and starts a background thread. The formatted methods color their
 * message with rich-text tags and add the "[ChemistryContainer]" prefix; each category is gated by
 * a flag set through SwitchLog, and the colored Log overload is not gated. LogError only queues
 * the message, and the background thread drains that queue about once a second and prints each
 * entry as a Unity error. DebugLog prints and clears the Logs list on the caller's thread.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using JetBrains.Annotations;
using UnityEngine;

public class TestLogger : RalvoRo.ChemistryContainer.ILogger
{
    /// <summary>
    /// Category switches read by the formatted log methods; all start enabled and change only
    /// through SwitchLog.
    /// </summary>
    private bool logTrans = true;
    private bool logTransfer = true;
    private bool logNotify = true;
    private bool logInfo = true;
    private bool logError = true;
    /// <summary>
    /// Volatile so that the loop in LogImpl sees the false written by DeleteLog from another
    /// thread.
    /// </summary>
    private volatile bool running = true;
    /// <summary>
    /// Queue for LogError, shared between caller threads and the flush thread; every change to it
    /// is made while holding lock(LogList).
    /// </summary>
    private List<string> LogList = new List<string>(1000);
    private readonly List<string> Logs = new List<string>(1000);

    [PublicAPI]
    public TestLogger()
    {
        // This is a single static slot, so constructing a second TestLogger replaces the first as
        // the engine's logger while the first one's thread keeps running.
        RalvoRo.ChemistryContainer.Logger.LoggerImpl = this;
        // The thread is marked as background so it does not keep the process alive; LogImpl returns
        // after DeleteLog is called.
        var thread = new Thread(LogImpl);
        thread.IsBackground = true;
        thread.Start();
    }

    [PublicAPI]
    public void SwitchLog(bool logError, bool logInfo, bool logTrans, bool logTransfer, bool logNotify)
    {
        this.logInfo = logInfo;
        this.logError = logError;
        this.logTrans = logTrans;
        this.logTransfer = logTransfer;
        this.logNotify = logNotify;
    }
    public void DeleteLog()
    {
        // Detaches this logger from the engine and stops the flush thread after its next pass, so
        // errors already queued are still printed.
        RalvoRo.ChemistryContainer.Logger.LoggerImpl = null;
        running = false;
    }

    /// <summary>
    /// 打印一个日志
    /// </summary>
    /// <param name="color">打印的颜色</param>
    /// <param name="format">格式，类似String.Format()的格式</param>
    /// <param name="args">格式化的参数，类似String.Format()的传参</param>
    [PublicAPI]
    public void Log(string color, string format, params string[] args)
    {
        try
        {
            // string.Format throws when the format names an index beyond args, for example "{1}"
            // with one argument; the catch then logs the stack trace, not the message.
            var msg = string.Format(format, args);
            Debug.LogFormat("{0}<color={1}>{2}</color>", log, color, msg);
        }
        catch (Exception e)
        {
            Debug.LogErrorFormat("Engine Log Format Error: {0}", e.StackTrace);
        }
    }

    /// <summary>
    /// 打印一个错误
    /// </summary>
    /// <param name="format">格式，类似String.Format()的格式</param>
    /// <param name="args">格式化的参数，类似String.Format()的传参</param>
    [PublicAPI]
    public void ErrorLog(string format, params string[] args)
    {
        // Despite its name, this method writes at info level through Debug.LogFormat, with red
        // text.
        if (!logError) return;
        try
        {
            var msg = string.Format(format, args);
            // For example, ErrorLog("bad {0}", "x") prints [ChemistryContainer]<color=red>bad
            // x</color>.
            Debug.LogFormat("{0}<color=red>{1}</color>", log, msg);
        }
        catch (Exception e)
        {
            Debug.LogErrorFormat("Engine Log Format Error: {0}", e.StackTrace);
        }
    }

    /// <summary>
    /// 打印信息
    /// </summary>
    /// <param name="format">格式，类似String.Format()的格式</param>
    /// <param name="args">格式化的参数，类似String.Format()的传参</param>
    [PublicAPI]
    public void InfoLog(string format, params string[] args)
    {
        if (!logInfo) return;
        try
        {
            var msg = string.Format(format, args);
            Debug.LogFormat("{0}<color=green>{1}</color>", log, msg);
        }
        catch (Exception e)
        {
            Debug.LogErrorFormat("Engine Log Format Error: {0}", e.StackTrace);
        }
    }

    /// <summary>
    /// 打印转移日志
    /// </summary>
    /// <param name="format">格式，类似String.Format()的格式</param>
    /// <param name="args">格式化的参数，类似String.Format()的传参</param>
    [PublicAPI]
    public void TransLog(string format, params string[] args)
    {
        if (!logTrans) return;
        try
        {
            var msg = string.Format(format, args);
            Debug.LogFormat("{0}<color=yellow>{1}</color>", log, msg);
        }
        catch (Exception e)
        {
            Debug.LogErrorFormat("Engine Log Format Error: {0}", e.StackTrace);
        }
    }

    /// <summary>
    /// 打印转移日志
    /// </summary>
    /// <param name="format">格式，类似String.Format()的格式</param>
    /// <param name="args">格式化的参数，类似String.Format()的传参</param>
    [PublicAPI]
    public void TransferLog(string format, params string[] args)
    {
        if (!logTransfer) return;
        try
        {
            var msg = string.Format(format, args);
            Debug.LogFormat("{0}<color=cyan>{1}</color>", log, msg);
        }
        catch (Exception e)
        {
            Debug.LogErrorFormat("Engine Log Format Error: {0}", e.StackTrace);
        }
    }

    /// <summary>
    /// 打印传递关键日志
    /// </summary>
    /// <param name="format">格式，类似String.Format()的格式</param>
    /// <param name="args">格式化的参数，类似String.Format()的传参</param>
    [PublicAPI]
    public void NotifyLog(string format, params string[] args)
    {
        if (!logNotify) return;
        try
        {
            var msg = string.Format(format, args);
            Debug.LogFormat("{0}<color=white>{1}</color>", log, msg);
        }
        catch (Exception e)
        {
            Debug.LogErrorFormat("Engine Log Format Error: {0}", e.StackTrace);
        }
    }

    /// <summary>
    /// 打印日志
    /// </summary>
    /// <param name="msg">信息</param>
    [PublicAPI]
    public void Log(string msg)
    {
        Debug.Log(msg);
    }

    /// <summary>
    /// 日志错误
    /// </summary>
    /// <param name="msg"></param>
    public void LogError(string msg)
    {
        // Only queues the message; it appears as a Unity error on the next pass of LogImpl, up to
        // about a second later and without the prefix.
        lock (LogList)
        {
            LogList.Add(msg);
        }
    }

    /// <summary>
    /// 日志错误
    /// </summary>
    /// <param name="msg"></param>
    /// <param name="objs"></param>
    public void LogErrorFormat(string msg, params object[] objs)
    {
        // The prefix is joined onto the format string before formatting, not onto the formatted
        // text.
        Debug.LogErrorFormat(log + msg, objs);
    }

    /// <summary>
    /// 日志格式化
    /// </summary>
    /// <param name="msg"></param>
    /// <param name="objs"></param>
    public void LogFormat(string msg, params object[] objs)
    {
        Debug.LogFormat(msg, objs);
    }

    /// <summary>
    /// 日志信息
    /// </summary>
    /// <param name="msg"></param>
    public void LogInfo(string msg)
    {
        Debug.Log(msg);
    }

    /// <summary>
    /// 日志信息格式化
    /// </summary>
    /// <param name="msg"></param>
    /// <param name="objs"></param>
    public void LogInfoFormat(string msg, params object[] objs)
    {
        Debug.LogFormat(msg, objs);
    }

    /// <summary>
    /// 日志警告信息
    /// </summary>
    /// <param name="msg"></param>
    public void LogWarning(string msg)
    {
        Debug.LogWarning(msg);
    }

    /// <summary>
    /// 打印警告信息
    /// </summary>
    /// <param name="msg"></param>
    /// <param name="objs"></param>
    public void LogWarningFormat(string msg, params object[] objs)
    {
        Debug.LogWarningFormat(msg, objs);
    }


    private void LogImpl()
    {
        var cobyList = new List<string>();
        while (running)
        {
            // The sleep comes before the drain, so if DeleteLog is called while the thread sleeps,
            // one final pass still prints what was queued.
            Thread.Sleep(1000);
            // Count is read without the lock as a cheap check. The copy and the clear happen
            // together under the lock, so an entry added in between is not lost. Printing happens
            // after the lock is released, so LogError callers never wait on Debug.LogError.
            if (LogList.Count > 0)
            {
                lock (LogList)
                {
                    cobyList.InsertRange(0, LogList);
                    LogList.Clear();
                }

                foreach (var l in cobyList)
                {
                    Debug.LogError(l);
                }

                cobyList.Clear();
            }
        }
    }

    /// <summary>
    /// Uses the same copy-under-lock, then print pattern as LogImpl, but runs on the caller's
    /// thread and uses plain Debug.Log.
    /// </summary>
    public void DebugLog()
    {
        var cobyList = new List<string>();
        if (Logs.Count > 0)
        {
            lock (Logs)
            {
                cobyList.InsertRange(0, Logs);
                Logs.Clear();
            }

            foreach (var l in cobyList)
            {
                Debug.Log(l);
            }

            cobyList.Clear();
        }
    }

    /// <summary>
    /// Prefix added by the colored log methods and by LogErrorFormat.
    /// </summary>
    private static string log = "[ChemistryContainer]";
}
