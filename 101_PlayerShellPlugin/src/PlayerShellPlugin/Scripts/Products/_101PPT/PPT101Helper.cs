using System;
using System.Runtime.InteropServices;
using PlayerShellCommon.Data;
using PlayerShellPlugin.Common.Log;
using PlayerShellPlugin.Products;
using PlayerShellPlugin.Win32DllImport;
using UnityEngine;

namespace PlayerShellPlugin.Scripts.Products._101PPT
{
    /// <summary>
    /// Tells the PPT101 host what the player does: WM_COPYDATA messages (dwData 40300, a CopyDataTransit as UTF-8
    /// JSON) to the host's window: the player is ready, its window changed, the KTV song list is asked for, the
    /// panorama's progress, play and pause, and that its window closed.
    /// </summary>
    public class PPT101Helper : HelperBase
    {
        public const int CopyDataId = 40300;

        /// <summary>The host's window: the player window's parent.</summary>
        static IntPtr HostWindow { get { return WindowDll.GetParent(GlobalValues.CurrentWindowHwnd); } }

        public void PlayerIsReady() { Send(CopyDataCode.PlayerOk, ""); }
        public void PlayerWindowStateChange() { Send(CopyDataCode.Change, ((int)GlobalValues.CurrentWindowInfo.playerWindowState).ToString()); }
        public void KtvList() { Send(CopyDataCode.ShowKtvList, ""); }
        public void ChangeValue(float value) { Send(CopyDataCode.ChangeValue, value.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
        public void Play(bool b) { Send(CopyDataCode.Play, b.ToString()); }
        public void Pause(bool b) { Send(CopyDataCode.Pause, b.ToString()); }
        public void CloseWindow() { Send(CopyDataCode.Close, ""); }

        public override void OnQuit()
        {
            CloseWindow();
        }

        void Send(CopyDataCode code, string data)
        {
            var json = JsonUtility.ToJson(new CopyDataTransit { code = code, data = data });
            var bytes = System.Text.Encoding.UTF8.GetBytes(json);
            IntPtr text = Marshal.AllocHGlobal(bytes.Length);
            IntPtr cds = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(COPYDATASTRUCT)));
            try
            {
                Marshal.Copy(bytes, 0, text, bytes.Length);
                Marshal.StructureToPtr(new COPYDATASTRUCT { DwData = (IntPtr)CopyDataId, CbData = (ulong)bytes.Length, LpData = text }, cds, false);
                WindowDll.SendMessage(HostWindow, WindowDll.WM_COPYDATA, GlobalValues.CurrentWindowHwnd, cds);
            }
            catch (Exception e)
            {
                PlayerLogger.LogWarning("PPT101Helper " + code + ": " + e.Message);
            }
            finally
            {
                Marshal.FreeHGlobal(cds);
                Marshal.FreeHGlobal(text);
            }
        }
    }
}
