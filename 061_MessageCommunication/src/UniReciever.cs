/*
 * Receives messages from other windows through the native UnityWnd plugin and passes each one to
 * CommunicationComponentManager.Instance.onRecieveMessage. SetMainWindowHandle must run first: it
 * finds the Unity window, optionally initializes the plugin on it with Init, and registers
 * OnCopyDataListen as the receive callback. When the plugin calls back, the byte length and a
 * pointer are read from the plugin, and the bytes are copied and decoded as UTF-8.
 * RecieveAndroidMessage feeds Android strings to the same handler, and Release shuts down the
 * native side.
 */
using MessageCommunication;
using System;
using System.Runtime.InteropServices;
using System.Text;
using UnityEngine;
using Common;

namespace MessageCommunication
{
    /// <summary>
    /// 接收其他Unity窗口消息;该脚本应挂载在接收消息的主gameObject对象上;
    /// </summary>
    public class UniReciever : MonoBehaviour
    {
        static UniReciever _instance;
        /// <summary>
        /// _instance is only assigned here, so the first access creates a new GameObject named
        /// UniReciever carrying this component, and later accesses reuse it.
        /// </summary>
        public static UniReciever Instance
        {
            get
            {
                if (_instance == null)
                {
                    GameObject returnObj = new GameObject("UniReciever");
                    _instance = returnObj.AddComponent<UniReciever>();
                }

                return _instance;
            }
        }
        


        public delegate int CopyDataDelagate();

        [DllImport("UnityWnd")]
        static protected extern bool Init(IntPtr hWnd);
        [DllImport("UnityWnd")]
        static protected extern void release();
        [DllImport("UnityWnd")]
        public static extern int RegisterRecieveMsg(CopyDataDelagate func);

        [DllImport("UnityWnd")]
        public static extern int RegisterEscHandle(CopyDataDelagate func);

        [DllImport("UnityWnd")]
        public static extern int RegisterMixSizeHandle(CopyDataDelagate func);

        [DllImport("UnityWnd")]
        public static extern int RegisterRestoreHandle(CopyDataDelagate func);

        /// <summary>
        /// The registered delegate is kept in a field so the GC cannot collect it while native code
        /// holds a function pointer to it. A delegate passed only as a temporary could be collected
        /// while still registered.
        /// </summary>
        CopyDataDelagate copydatafunc;
        CopyDataDelagate escfunc;
        CopyDataDelagate mixSizeFunc;
        CopyDataDelagate restoreFunc;

        /// <summary>
        /// OnCopyDataListen copies exactly RecieveMsgLength bytes from the RecieveMsg pointer, so
        /// the two must describe the same message.
        /// </summary>
        [DllImport("UnityWnd")]
        public static extern IntPtr RecieveMsg();

        [DllImport("UnityWnd")]
        public static extern int RecieveMsgLength();

        [DllImport("UnityWnd")]
        public static extern IntPtr GetDWData();

        private IntPtr _hParent = IntPtr.Zero;
        private IntPtr mainWindowHandle = IntPtr.Zero;

        public IntPtr MainWindowHandle
        {
            get
            {
                return mainWindowHandle;
            }
            set
            {
                mainWindowHandle = value;
            }
        }
        public IntPtr hParent
        {
            get
            {
                return _hParent;
            }

            set
            {
                _hParent = value;
            }
        }

        private float _resolutionRatio;

        public float ResolutionRatio
        {
            get
            {
                return _resolutionRatio;
            }

            set
            {
                _resolutionRatio = value;
            }
        }  
        
        private float _dpiRatio;

        public float DpiRatio
        {
            get
            {
                return _dpiRatio;
            }

            set
            {
                _dpiRatio = value;
            }
        }

        //初始化
        public void SetMainWindowHandle(IntPtr intprtParent)
        {
            // A nonzero parent searches its children for a UnityWndClass window titled
            // Application.productName. A zero parent falls back to Win32.GetMainHwnd only when no
            // handle is stored yet; otherwise the stored handle is reused. Initialization proceeds
            // whenever the resulting handle is nonzero.
            bool needInit = false;
            if (intprtParent != IntPtr.Zero)
            {
                Common._Log.Info(this, string.Format("SetMainWindowHandle parent handle is {0}", intprtParent));
                mainWindowHandle = UniCore.FindWndEx(intprtParent, IntPtr.Zero, "UnityWndClass", Application.productName);
                Common._Log.Info(this, string.Format("SetMainWindowHandle find mainwindow handle is {0}", mainWindowHandle));
                needInit = mainWindowHandle != IntPtr.Zero;
            }
            else if(mainWindowHandle == IntPtr.Zero)
            {
                mainWindowHandle = Win32.GetMainHwnd();
                Common._Log.Info(this, string.Format("SetMainWindowHandle find mainwindow handle by self is {0}", mainWindowHandle));
            }

            needInit = mainWindowHandle != IntPtr.Zero;

            if (needInit)
            {
                Common._Log.Info(this, string.Format("start init"));
                if (mainWindowHandle != IntPtr.Zero)
                {
                    try
                    {
                        // With NeedInitMainHwnd set, Init must succeed on the handle before the
                        // callback is registered. Without it, Init is not called here and the
                        // callback is registered directly.
                        if(CommunicationComponentManager.Instance.NeedInitMainHwnd)
                        {
                            if (Init(mainWindowHandle))
                            {
                                Common._Log.Info(this, string.Format("Init success handle is {0}", mainWindowHandle));
                                copydatafunc = new CopyDataDelagate(OnCopyDataListen);
                                RegisterRecieveMsg(copydatafunc);
                            }
                            else
                            {
                                Common._Log.Info(this, string.Format("Init failed handle is {0}", mainWindowHandle));
                            }
                        }
                        else
                        {
                            copydatafunc = new CopyDataDelagate(OnCopyDataListen);
                            RegisterRecieveMsg(copydatafunc);
                            Common._Log.Info(this, string.Format("Init success handle is {0}", mainWindowHandle));
                        }

                    }
                    catch(Exception ex)
                    {
                        // Native failures, such as a DllNotFoundException when UnityWnd is
                        // missing, are logged and not rethrown, leaving the callback unregistered.
                        Common._Log.Error(ex);
                    }
                }
                else
                {
                    Common._Log.Info(this, string.Format("SetMainWindowHandle mainWindowHandle is zero"));
    			}
            }
            else
            {
    			Common._Log.Info(this, "## Unity Output Mirinia ## Init Self Window Failed !!");
    		}

        }

        public void Release()
        {
    		Common._Log.Info(this, "## Unity Output MiriNia ## Uni Reciever Destroy Pre");
    		// The native release runs before the delegate reference is dropped, so the callback
    		// stays reachable while the plugin may still invoke it.
    		release();
            copydatafunc = null;
    		Common._Log.Info(this, "## Unity Output MiriNia ## Uni Reciever Destroy After");
    	}
        
         private int OnCopyDataListen()
        {
            try
            {
    			string sendStr = "############卡顿log############ UniReciever :: OnCopyDataListen : ";
                string recieveMsg = string.Empty;
                // Example: a 12-byte payload gives size 12, and a 12-byte array is filled from the
                // plugin pointer and decoded. A negative size throws when the array is allocated
                // and ends in the catch below.
                int size = RecieveMsgLength();
                IntPtr ptr = RecieveMsg();
            
                byte[] bytes = new byte[size];
                Marshal.Copy(ptr, bytes, 0, size);
                recieveMsg = Encoding.UTF8.GetString(bytes);
                Common._Log.Info(sendStr + recieveMsg);
                Debug.LogFormat("UniReciever :: OnCopyDataListen : {0}", recieveMsg);
                // With no handler set, the decoded message is only logged and then dropped.
                if (CommunicationComponentManager.Instance.onRecieveMessage != null)
                {
                    CommunicationComponentManager.Instance.onRecieveMessage.Invoke(recieveMsg);
                }
            }
            catch(Exception ex)
            {
                Common._Log.Error(ex);
            }

            return 0;
        }

        /// <summary>
        /// Has the single-string signature Unity uses for messages sent by method name to a
        /// GameObject, so Android code can target the UniReciever object.
        /// </summary>
        void RecieveAndroidMessage(string msg)
        {
            Common._Log.Info("UniReciever :: RecieveAndroidMessage : " + msg);
            Debug.LogError("UniReciever :: RecieveAndroidMessage : " + msg);
            if (CommunicationComponentManager.Instance.onRecieveMessage != null)
            {
                CommunicationComponentManager.Instance.onRecieveMessage.Invoke(msg);
            }
        }
    }
}
