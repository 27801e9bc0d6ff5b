/*
 * Runs an external login browser process and talks to it over WM_COPYDATA. StartBrowserProcess
 * subscribes to copied data arriving at the Unity window and starts or reuses the browser, passing
 * it the Unity window handle. The browser's message with id 7011 carries its own window handle,
 * which OpenUrl then targets, and messages with id 30005 are forwarded to OnUrlLoaded. Release
 * closes the browser and then releases the shared UnityIPC hook.
 */
using Autofac;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using UnityEngine;
using UnityEngine.Events;

namespace RallaTor.UnityWnd
{
    public class IEPluginInitCompleteData
    {
        public int NotifyWnd;
    }

    [Register(Singleton = true)]
    public class UnityBrowser
    {
        private Process _browserProcess;
        private IntPtr _targetHandle;
        public UnityAction<string> OnUrlLoaded;
        public UnityAction OnBrowserInited;

        public void StartBrowserProcess()
        {
            // Removing before adding keeps repeated calls from subscribing OnWinProc twice.
            WndProcController.CopyDataHandlerTB -= OnWinProc;
            WndProcController.CopyDataHandlerTB += OnWinProc;

            string browserPath = Path.Combine(Application.streamingAssetsPath, "RallaTorPlugin/Mono/IeForLoginApp/IeForLogin.exe");
            _browserProcess = StartProcesses(browserPath);
        }

        private void OnProcessExited(object sender, EventArgs e)
        {
        }

        public void OpenUrl(string url)
        {
            // Until a 7011 message has set _targetHandle it is zero and the send is skipped; the
            // url is placed into the JSON text as is.
            ImportFromDLL.SendCopyDataMsg(_targetHandle, 7012, "{\"url\":\"" + url + "\"}");
        }

        public void CloseBrowser()
        {
            if (_browserProcess != null && !_browserProcess.HasExited)
            {
                // This only asks the main window to close; it neither waits for the exit nor kills
                // the process.
                _browserProcess.CloseMainWindow();
            }
        }

        public void Release()
        {
            try
            {
                CloseBrowser();
                DependencyInjection.Container.Resolve<UnityIPC>().Release();
            }
            catch (Exception e)
            {
                throw;
            }
        }

        private void OnWinProc(COPYDATASTRUCT cdata)
        {
            try
            {
                string receivedStr = string.Empty;
                // cbData bytes are copied out of lpData and decoded as UTF-8, while dwData carries
                // the message id.
                int len = cdata.cbData;
                byte[] dataByteArray = new byte[len];
                System.Runtime.InteropServices.Marshal.Copy(cdata.lpData, dataByteArray, 0, len);
                receivedStr = System.Text.Encoding.UTF8.GetString(dataByteArray);

                ParseReceiveData(receivedStr, (int)cdata.dwData);

            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError(e);
            }
        }

        private void ParseReceiveData(string msg, int id)
        {
            switch (id)
            {
                case 7011:
                {
                    IEPluginInitCompleteData j = JsonUtility.FromJson<IEPluginInitCompleteData>(msg);
                    // For example, the message {"NotifyWnd":1234} makes 1234 the handle that
                    // OpenUrl sends to.
                    _targetHandle = (IntPtr)j.NotifyWnd;

                    if (OnBrowserInited != null)
                    {
                        OnBrowserInited();
                        break;
                    }
                }
                break;

                case 30005:
                    {
                        if (OnUrlLoaded != null)
                        {
                            // The raw message text is passed on unparsed.
                            OnUrlLoaded(msg);
                            break;
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        private Process StartProcesses(string path)
        {
            var browserEXE = path;
            var processes = Process.GetProcesses();


            var browserProcess = processes.FirstOrDefault(item =>
            {
                try
                {
                    // Reading ProcessName can throw for a process that has exited meanwhile, so
                    // such entries count as no match.
                    return item.ProcessName != "System"
                    && item.ProcessName!= "Idle"
                    && item.ProcessName == "IeForLogin";
                }
                catch (Exception)
                {
                    return false;
                }
            });


            // An IeForLogin process that is already running is reused without a restart, so it
            // keeps the arguments of its own launch.
            if (browserProcess == null || browserProcess.HasExited)
            {
                var con = DependencyInjection.Container;
                var unityIPC = con.Resolve<UnityIPC>();
                var parentHandle = unityIPC.MainWindowHandle;


                // The handle is written in decimal; if UnityIPC has not found the window yet, it
                // is 0.
                var arg = string.Format(" --notifywnd={0} --width=800 --height=600", parentHandle);

                browserProcess = Process.Start(browserEXE, arg);
            }

            return browserProcess;
        }

    }
}
