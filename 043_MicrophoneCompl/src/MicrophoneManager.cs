/*
 * Wraps Unity's Microphone API in one lazily created instance that picks an input device, starts a
 * single looping recording, and passes that clip and device name to a VolumnReceiver component on
 * a new GameObject for volume callbacks. Initialize must succeed first, because each other public
 * method does nothing until _initDone is set. The receiver object is created once and reused
 * across StartReceiveVolumn calls until DestroyVolumnReceiver removes it.
 */
using System;
using System.Linq;
using UnityEngine;

namespace MicrophoneCompl
{
    public class MicrophoneManager
    {
        private static MicrophoneManager _instance;

        public static MicrophoneManager Instance
        {
            get
            {
                // The instance is checked once outside the lock and again inside it, so only a
                // caller that still finds it null while holding _locker creates it.
                if (_instance == null)
                {
                    lock (_locker)
                    {
                        if (_instance == null)
                        {
                            _instance = new MicrophoneManager();
                        }
                    }
                }
                return _instance;
            }
        }

        private bool _initDone = false;

        private AudioClip _micRecord;
        private string _curDevice;

        private VolumnReceiver _volumnReceiver;

        private MicrophoneManager() { }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Initialize(string device = "DefaultDevice", Action<string> error = null)
        {
            // Once a start has succeeded, later calls are ignored. A failed call leaves the flag
            // false, so Initialize can be called again.
            if (!_initDone)
            {
                string errorInfo = string.Empty;

                try
                {
                    string[] devices = Microphone.devices;
                    if (devices != null && devices.Length > 0)
                    {
                        // When the requested name is not listed, the first device is used. For
                        // example, the default "DefaultDevice" with devices ["A","B"] records from
                        // "A".
                        if (devices.Contains(device)) _curDevice = device;
                        else _curDevice = devices[0];

                        // Records into a looping 999-second buffer at 44100 Hz.
                        _micRecord = Microphone.Start(_curDevice, true, 999, 44100);

                        _initDone = true;
                    }
                    else
                    {
                        errorInfo = "## Uni Error ## cls:MicrophoneManager func:Initialize info:Microphone not exists";
                    }
                }
                catch (Exception e)
                {
                    errorInfo = string.Format("## Uni Error ## cls:MicrophoneManager func:Initialize info:{0}", e);
                }

                // The error callback fires only when no device is found or an exception is thrown,
                // never on success.
                if (!string.IsNullOrEmpty(errorInfo))
                {
                    error?.Invoke(errorInfo);
                }
            }
        }

        /// <summary>
        /// 开始接收音量回调
        /// </summary>
        public void StartReceiveVolumn(float interval = 0, Action<float> volumnCallback = null)
        {
            if (_initDone)
            {
                if (_volumnReceiver == null)
                {
                    GameObject volumnReceiverObj = new GameObject("VolumnReceiver");
                    _volumnReceiver = volumnReceiverObj.AddComponent<VolumnReceiver>();
                }

                _volumnReceiver.interval = interval;
                // The callback is added rather than replacing earlier ones, so passing the same
                // delegate twice subscribes it twice.
                _volumnReceiver.OnGetVolumnEvent += volumnCallback;

                _volumnReceiver.micRecord = this._micRecord;
                _volumnReceiver.curDevice = this._curDevice;

                _volumnReceiver.StartReceive();
            }
        }

        /// <summary>
        /// 结束接收音量回调
        /// </summary>
        public void StopReceiveVolumn()
        {
            if (_initDone)
            {
                if (_volumnReceiver != null)
                {
                    _volumnReceiver.StopReceive();
                }
            }
        }

        /// <summary>
        /// 注销音量接收器
        /// </summary>
        public void DestroyVolumnReceiver()
        {
            if (_initDone)
            {
                if (_volumnReceiver != null)
                {
                    _volumnReceiver.DestorySelf();
                    // The field is cleared after destroying, so a later StartReceiveVolumn builds
                    // a fresh object.
                    UnityEngine.Object.Destroy(_volumnReceiver.gameObject);
                    _volumnReceiver = null;
                }
            }
        }

        private static object _locker = new object();
    }
}
