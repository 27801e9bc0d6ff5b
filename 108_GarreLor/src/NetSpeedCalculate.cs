/*
 * Adds up the byte counts passed to GetNetSize and, when NetSpeedUpdate is polled after at least
 * waitTime milliseconds (1000), raises NetSpeedTask's event, passes the running total to the one
 * registered callback, then resets the total and the timestamp. The reported value is bytes
 * counted in that window, not divided by the elapsed time.
 */
using System;


namespace GarreLor
{
    public class NetSpeedCalculate
    {
        static NetSpeedCalculate instance;
        public static NetSpeedCalculate Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new NetSpeedCalculate();
                }
                return instance;
            }
        }

        long getNetByteSize;

        Action<long> netSpeedActionGet;
        public void NetSpeedUpdate()
        {
            DateTime now = DateTime.Now;
            ts = now - time_old;
            // Example: polled at 999 ms nothing happens and bytes keep adding up; at 1000 ms or
            // later the window closes.
            if (ts.TotalMilliseconds >= waitTime)
            {
                NetSpeedTask.Instance.UpdateNetSpeed();

                if (netSpeedActionGet != null)
                {
                    netSpeedActionGet(CalculateNetSpeed());
                }
                getNetByteSize = 0;
                time_old = now;
            }
        }
        public void GetNetSize(int netByteSize)
        {
            getNetByteSize += netByteSize;
        }

        public long CalculateNetSpeed()
        {
            return getNetByteSize;
        }

        public void GetAllDownLoadByteSize(Action<long> netSpeedAction)
        {
            // Replaces any earlier callback, so only one listener is kept.
            this.netSpeedActionGet = netSpeedAction;
        }
        int waitTime = 1000;

        DateTime time_old = DateTime.Now;
        TimeSpan ts;
    }

}
