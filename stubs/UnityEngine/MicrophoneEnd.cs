// Part of the Unity engine stand-in (stubs/UnityEngine): the end of a recording on the stand-in microphone
// (040's voice recorder stops its recording so); the clip keeps what was recorded up to then.
namespace UnityEngine
{
    public sealed partial class Microphone
    {
        /// <summary>Stops the device's recording: what reached it up to now stays in the clip.</summary>
        public static void End(string deviceName)
        {
            Recording rec = Find(deviceName);
            if (rec == null) return;
            Advance(rec);
            s_Recordings.Remove(string.IsNullOrEmpty(deviceName) ? StandInDevice : deviceName);
        }

        public static bool IsRecording(string deviceName)
        {
            return Find(deviceName) != null;
        }
    }
}
