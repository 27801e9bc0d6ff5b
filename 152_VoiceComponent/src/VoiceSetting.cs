/*
 * Holds the two startup flags, the session fields, and the numeric command codes that SpeechShell
 * sends at runtime. GetCmdArgs turns the flags into command-line text. With the constructor
 * defaults it yields " -microPhoneEnable 1001 -volSenderEnable 1003", which includes the leading
 * space.
 */
using UnityEngine;

namespace VoiceComponent
{
    public class VoiceSetting
    {

        public bool microPhoneEnable;

        public bool volSenderEnable;

        // The signed-in user's session and the app, as 072's AISetting fills them.
        public string accessToken;
        public string appid;
        public string loginName;
        public string mackey;
        public string serverTime;
        public string strEnv;
        public string loginTime;

        public VoiceSetting()
        {
            microPhoneEnable = true;

            volSenderEnable = true;
        }
        
        /// <summary>
        /// The same strings serve as command-line values and as runtime messages, so changing one
        /// changes both uses.
        /// </summary>
        public static string CMD_MICOPHONE_CLOSE = "1000";
        public static string CMD_MICOPHONE_OPEN = "1001";
        public static string CMD_MICOPHONE_NUM = "1002";
        public static string CMD_MICOPHONE_VOLENABLED = "1003";
        public static string CMD_MICOPHONE_VOLDISENABLED = "1004";

        public string GetCmdArgs()
        {
            string args = string.Empty;

            string microPhoneValue = CMD_MICOPHONE_OPEN;
            if (!microPhoneEnable)
            {
                microPhoneValue = CMD_MICOPHONE_CLOSE;
            }
            // Each option starts with a space, so the result can be appended directly after other
            // arguments.
            args += " -microPhoneEnable " + microPhoneValue;

            string volSenderValue = CMD_MICOPHONE_VOLENABLED;
            if (!volSenderEnable)
            {
                volSenderValue = CMD_MICOPHONE_VOLDISENABLED;
            }
            args += " -volSenderEnable " + volSenderValue;


            return args;
        }
    }
}
