/*
 * Runs a speech process through BaseShell and sends microphone and volume command codes to its
 * windows. Start clears the cached window handles so that a new process is looked up again. Each
 * command method fills the cache on first use through Win32.FinWindowHandleWithUD with BaseShell's
 * _processID, then sends the same string to every handle through Sender.Instance. If the lookup
 * gives null, nothing is sent and the lookup is tried again on the next call. An empty list,
 * though, is kept, so later calls send nothing and look up nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace VoiceComponent
{
    public class SpeechShell:BaseShell
    {
        private List<IntPtr> mainHandles;
        /// <summary>
        /// Holds the last value passed to SetMicroPhoneEnable.
        /// </summary>
        private bool _enabled = true;
        
        public override void Start(string path,string name, string args)
        {
            // Cleared before base.Start so that handles of an earlier process are never reused.
            mainHandles = null;
            base.Start(path,name,args);
        }

        public override void Close()
        {
            base.Close();
        }

        public void SetMicroPhoneEnable(bool enable)
        {
            _enabled = enable;
            if (mainHandles == null)
            {
            GetMainHandle();
            }

            // For example, enable false sends "1000" and enable true sends "1001", the same codes
            // GetCmdArgs puts on the command line.
            string cmd = VoiceSetting.CMD_MICOPHONE_OPEN;
            if (!enable)
            {
                cmd = VoiceSetting.CMD_MICOPHONE_CLOSE;
            }
            if (mainHandles != null && mainHandles.Count > 0)
            {
                for (int i = 0; i < mainHandles.Count; ++i)
                {
                    Sender.Instance.SendDataToHandle(mainHandles[i], cmd);
                }
            }
        }

        public void QueryDeviceNum()
        {
            if (mainHandles == null)
            {
                GetMainHandle();
            }

            // Asks the process for its device count. Any reply does not come back through this
            // method.
            string cmd = VoiceSetting.CMD_MICOPHONE_NUM;

            if (mainHandles != null && mainHandles.Count > 0)
            {
                for (int i = 0; i < mainHandles.Count; ++i)
                {
                    Sender.Instance.SendDataToHandle(mainHandles[i], cmd);
                }
            }
        }


        public void SetVolumeSender(bool enable)
        {
            if (mainHandles == null)
            {
                GetMainHandle();
            }

            // For example, enable true sends "1003" and false sends "1004".
            string cmd = VoiceSetting.CMD_MICOPHONE_VOLENABLED;
            if (!enable)
            {
                cmd = VoiceSetting.CMD_MICOPHONE_VOLDISENABLED;
            }

            if (mainHandles != null && mainHandles.Count > 0)
            {
                for (int i = 0; i < mainHandles.Count; ++i)
                {
                    Sender.Instance.SendDataToHandle(mainHandles[i], cmd);
                }
            }
        }



        private void GetMainHandle()
        { 
            // Replaces the whole cache, and may set it to null.
            mainHandles = Win32.FinWindowHandleWithUD(this._processID);
        }
    }
}
