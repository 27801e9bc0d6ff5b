using System;
using quadalia.Log;
using uPLibrary.Networking.M2Mqtt;
using uPLibrary.Networking.M2Mqtt.Messages;
using Newtonsoft.Json;

namespace quadalia.MQTT
{
    /// <summary>
    /// Keeps one MQTT connection and the product id used to build its topic name.
    /// </summary>
    internal class MqttMgr
    {
        private string _playerId;
        private string _productId;
        private MqttClient mqttClient;
        static MqttMgr _instance;
        private Action<string> _offlineAction;
        public static MqttMgr Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new MqttMgr();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Creates a new client under a random GUID client id, attaches the message handler after
        /// connecting, and reports whether the connection is up.
        /// </summary>
        public bool Connect(string serverip, string userName, string userPwd)
        {
            mqttClient = new MqttClient(serverip);
            string clientId = Guid.NewGuid().ToString();
            mqttClient.Connect(clientId, userName, userPwd);
            mqttClient.MqttMsgPublishReceived += ClientMqttMsgPublishReceived;
            return mqttClient.IsConnected;
        }

        /// <summary>
        /// With no client yet this does nothing. The product id is stored before subscribing
        /// because both the topic name and the check in the message handler are built from it.
        /// </summary>
        public void SubscribeToProduct(string productId)
        {
            if (mqttClient == null)
            {
                return;
            }
            _productId = productId;
            mqttClient.Subscribe(new string[] { GetMessageToProductKey() }, new byte[] { MqttMsgBase.QOS_LEVEL_EXACTLY_ONCE });
        }

        public void RegisterOfflineEvent(Action<string> offlineAction)
        {
            _offlineAction = offlineAction;
        }

        /// <summary>
        /// Unsubscribes the same product topic before disconnecting; any error from either step is
        /// logged rather than thrown.
        /// </summary>
        public void DisConnect()
        {
            if (mqttClient == null)
            {
                return;
            }
            try
            {
                mqttClient.Unsubscribe(new string[] { GetMessageToProductKey() });
                mqttClient.Disconnect();
            }
            catch (System.Exception e)
            {
                LogMgr.Instance.DebugError(e.Message);
            }
        }

        /// <summary>
        /// Handles pushes from the broker. Messages on other topics are ignored. A payload that
        /// parses to productStatus 0 passes its nested content text to the offline callback, or ""
        /// when content is null. Parse and callback errors are logged with the topic and payload,
        /// and the raw text is logged either way.
        /// </summary>
        private void ClientMqttMsgPublishReceived(object sender, MqttMsgPublishEventArgs eventArgs)
        {
            string msg = System.Text.Encoding.UTF8.GetString(eventArgs.Message);
            if (eventArgs.Topic == GetMessageToProductKey())
            {
                try
                {
                    MqttDetail detail = JsonConvert.DeserializeObject<MqttDetail>(msg);
                    if (detail != null)
                    {
                        if(detail.productStatus == 0)
                        {
                            _offlineAction.Invoke(detail.content== null?"" : detail.content.content);
                        }
                    }
                }
                catch(System.Exception e)
                {
                    LogMgr.Instance.DebugError("ClientMqttMsgPublishReceived error ! Topic : " + eventArgs.Topic + ", msg :" + msg + ", e :" + e);
                }
                
                LogMgr.Instance.DebugLog("ClientMqttMsgPublishReceived msg :" + msg);

            }
        }

        /// <summary>
        /// Builds the topic name from the stored product id, so productId "p1" gives
        /// "pushMessageToProduct@p1".
        /// </summary>
        private string GetMessageToProductKey()
        {
            return string.Format("pushMessageToProduct@{0}", _productId);
        }
    }


    /// <summary>
    /// Deserialized by Newtonsoft, which fills these public fields by name from the pushed JSON.
    /// </summary>
    class MqttDetail
    {
        public long userId;
        public string title;
        public string pushType;
        public int productStatus;
        public Content content;
    }

    /// <summary>
    /// Defaults keep the text and lists non-null when the JSON leaves them out.
    /// </summary>
    class Content
    {
        public string content = "";
        public System.Collections.Generic.List<int> targetId = new System.Collections.Generic.List<int>();
        public System.Collections.Generic.List<string> imageId = new System.Collections.Generic.List<string>();
        public string languageCode = "";
    }
}
