/*
 * Serves as the SDK's single entry point. It wraps the MQTT connection, passes through the launch
 * arguments and host settings held by EbArgsMgr, and sends a periodic online heartbeat over HTTP.
 * SetArgsFinish fixes the player id, game id and server address from those arguments. Until it
 * runs, the heartbeat stays idle and the MQTT subscription has no product id. Update must be
 * called repeatedly, and each call checks whether a beat is due.
 */
using quadalia.HttpClicent;
using quadalia.Log;
using quadalia.MQTT;
using quadalia.Tools;
using System;
using Lannerex.Args;

namespace quadalia.Main
{
    public class EbGameSdk 
    {
        private static EbGameSdk _instance = null ;
        public static EbGameSdk Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new EbGameSdk();
                }
                return _instance;
            }
        }


        /// <summary>
        /// 默认60s
        /// </summary>
        /// <param name="beatSeconds">-1 表示不发送心跳</param>
        public void Init(bool isEditor =false , string tempPath="" ,int beatSeconds=60)
        {
            _isEditor = isEditor;
            _tempPath = tempPath;
            // Any interval under 60 is raised to 60, so 30 gives 60 and 120 stays 120.
            if (beatSeconds != -1)
            {
                _beatSeconds = 60;
                if(beatSeconds> _beatSeconds)
                {
                    _beatSeconds = beatSeconds;
                }
              
                // MinValue makes the first check pass at once, so the first Update after
                // SetArgsFinish sends a beat.
                _lastBeatTime = DateTime.MinValue;
               
            }
            else
            {
                _beatSeconds = -1;
            }
        }

 
     
        public  bool ConnectToMqtt(string serverip, string userName, string userPwd )
        {
          
            bool con = MqttMgr.Instance.Connect(serverip, userName, userPwd );
            if (con)
            {
                // Subscribes with _productId, which is null until SetArgsFinish has run.
                MqttMgr.Instance.SubscribeToProduct( _productId);
            }
            return con;
        }
   
        public  void Close()
        {
            MqttMgr.Instance.DisConnect();
        }

        public  void RegisterOfflineEvent(Action<string> offlineAction)
        {
            MqttMgr.Instance.RegisterOfflineEvent(offlineAction);
        }






        public string EncodeEbArgs(EbArgs args)
        {
            return EbArgsMgr.EncodeEbArgs(args);
        }

        public EbArgs GetEbArgs()
        {
            return EbArgsMgr.GetEbArgs(_isEditor, _tempPath);
        }
       
        public quadalia.HttpClicent.HostConfig GetHostConfig()
        {
            return EbArgsMgr.GetHostConfig();
        }

        /// <summary>
        /// 获取原始的参数
        /// </summary>
        public string GetOriArgs()
        {
            return EbArgsMgr.GetOriArgs();
        }

        public  void Update()
        {
            OnlineBeat();
           
        }

        private int _beatSeconds = 60;


        private DateTime _lastBeatTime;
        private string _mmoSeverIp = string.Empty  ;
        private uint _playerId ;
     
        private string _productId ;
        private int _mmoServerPort ;

        void OnlineBeat()
        {
            // No beat is sent before SetArgsFinish has stored a server address and port, or when
            // the heartbeat is disabled.
            if(string.IsNullOrEmpty(_mmoSeverIp)  || _mmoServerPort==  0 || _beatSeconds == -1)
            {
                return;
            }
            DateTime dateNow = DateTime.Now;

            TimeSpan ts = (dateNow - _lastBeatTime);

            if (ts.TotalSeconds > _beatSeconds)
            {
                LogMgr.Instance.DebugLog("----------------------------------- OnlineBeat");
                // The time is stored before the request and the callback ignores the result, so a
                // failed send waits a full interval before the next try.
                _lastBeatTime = dateNow;
                ServerApi.Instance.SendOnlineBeat((int)_playerId, _productId,(b, s)=> { 
                
                } );
            }
            
        }
        private quadalia.HttpClicent.HostConfig _hostConfig;
        private bool _isEditor;
        private string _tempPath;

        internal void SetArgsFinish()
        {
            _hostConfig = EbArgsMgr.GetHostConfig();
            EbArgs ebArgs = EbArgsMgr.GetEbArgs(false, "");
            if (ebArgs != null)
            {
                _playerId = 0;
                // A user id that does not parse leaves the player id at 0.
                uint .TryParse(ebArgs.EbUserId, out _playerId);
                _productId = ebArgs.GameId;
                int port = 80;
                // A port that fails to parse makes TryParse store 0, which the next check turns
                // back into 80; "8080" stays 8080.
                int.TryParse(_hostConfig.MmoPort, out port);
                if(port== 0)
                {
                    port = 80;
                }
                _mmoSeverIp = _hostConfig.MmoServer;
                _mmoServerPort = port;
                ServerApi.Instance.Init(_hostConfig.MmoServer, port );
            }
        }
    }
}
