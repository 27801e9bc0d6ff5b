/*
 * Keeps a server-aligned clock shared by all callers. It stores one server time sample with the
 * local time at which it was taken, and each read of Now adds the local time elapsed since then.
 * Init() asks UcClient for a new sample, and Init(DateTime) records it. TimeStamp turns Now into
 * milliseconds since 1970 and never repeats any of the last 100 values it returned.
 */
using System;
using System.Collections.Generic;

namespace LoginModule
{
    /// <summary>
    /// 上课了本地时间
    /// </summary>
    internal class NetworkTime
    {
        /// <summary>
        /// 服务器时间
        /// </summary>
        public static DateTime ServerTime;

        /// <summary>
        /// 客户端时间
        /// </summary>
        public static DateTime ClientTime;

        /// <summary>
        /// 时间戳列表
        /// </summary>
        public static List<long> TimeStampList;

        static bool inited = false;
        static object locker = new object();

        /// <summary>
        /// 初始化服务器时间与客户端时间
        /// </summary>
        /// <param name="serverTime">服务器时间</param>
        public static void Init(DateTime serverTime)
        {
            // Only the first sample after a reset is kept, and later calls are ignored until
            // Init() clears the flag again.
            if (inited) return;
            ServerTime = serverTime;
            ClientTime = DateTime.Now;
            inited = true;
            TimeStampList = new List<long>();
        }

        /// <summary>
        /// 是否已经初始化
        /// </summary>
        /// <returns>是则返回true,反之返回false</returns>
        public static bool IsInit()
        {
            return inited;
        }

        /// <summary>
        /// 初始化时间
        /// </summary>
        public static void Init()
        {
            // The flag is cleared first so that the callback's Init(DateTime) can overwrite the
            // old sample; if the reply is null the flag stays cleared, so the next read of Now
            // asks again.
            inited = false;
            new UcClient().GetServerTime(time =>
            {
                if (time != null)
                    Init(time.ServerTime);
            });
        }

        /// <summary>
        /// 时间戳   
        /// </summary>
        public static long TimeStamp
        {
            get
            {
                return GetTimeStamp();
            }
        }

        /// <summary>
        /// 得到当前服务器时间
        /// </summary>
        public static DateTime Now
        {
            get
            {
                // Until the callback has stored a sample, the result comes from the previous
                // ServerTime and ClientTime, which hold DateTime default values before the first
                // sample.
                if (!inited) Init();
                // For example, with a server sample of 10:00:00 taken at local 09:58:30, a read at
                // local 09:59:30 returns 10:01:00.
                return ServerTime.Add(DateTime.Now - ClientTime);
            }
        }

        private static long GetTimeStamp()
        {
            long result;
            TimeSpan ts = Now - NullDateTime;
            result = (long)ts.TotalMilliseconds;
            //  防止单位时间（由精度决定）内的时间戳重复
            lock (locker)
            {
                if (TimeStampList == null) TimeStampList = new List<long>();
                // If two calls start from the same millisecond value 1000, the second finds 1000
                // in the list and returns 1001.
                while (TimeStampList.Contains(result))
                    result++;
                TimeStampList.Add(result);
                // Only the newest 100 values are remembered, so a value older than that can be
                // handed out again.
                if (TimeStampList.Count > 100)
                    TimeStampList.RemoveAt(0);
                return result;
            }
        }

        /// <summary>
        /// null时间对象，值为1970-01-01T00:00:00Z
        /// </summary>
        static readonly DateTime NullDateTime = DateTime.Parse("1970-01-01T00:00:00Z");
    }
}
