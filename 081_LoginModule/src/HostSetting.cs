/*
 * Holds the login and service host addresses read from a JSON config, each with a domestic and a
 * US variant. Init fills the fields from the file. Each host property then picks a variant on
 * every read by calling GetAreaType, which checks the current login area in LoginSetting, so
 * changing the area switches hosts without reloading.
 */
using System;
using LitJson;
using PlatformSDK;
using UnityEngine;

namespace LoginModule
{
    /// <summary>
    /// 域名设置 默认为国内的域名
    /// </summary>
    internal class HostSetting
    {
        /// <summary>
        /// Created on the first read of Instance and reused after that.
        /// </summary>
        private static HostSetting _instance;
        public static HostSetting Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new HostSetting();
                }

                return _instance;
            }
        }

        /// <summary>
        /// The hosts start empty and stay empty if Init is never called, the file yields null, or
        /// the guarding key is absent.
        /// </summary>
        private string _ucHost = String.Empty;
        private string _usaUcHost = String.Empty;
        private string _csHost = string.Empty;
        private string _usaCsHost = string.Empty;
        private string _commonCsHost = string.Empty;
        private string _usaCommonCsHost = string.Empty;
        private string _ipCheckApi = string.Empty;
        public bool IsHostSettingInit = false;

        public string UcHost
        {
            get
            {

                // The area is checked again on every access, so after the login area switches to
                // America the next read returns the US host.
                if (GetAreaType() == AreaType.America)
                {
                    return _usaUcHost;
                }
                
                return _ucHost;

            }
        }
        
        public string CsHost
        {
            get
            {

                if (GetAreaType() == AreaType.America)
                {
                    return _usaCsHost;
                }
                        
                return _csHost;

            }
        }

        public string CommonCsHost
        {
            get
            {

                if (GetAreaType() == AreaType.America)
                {
                    return _usaCommonCsHost;
                }

                return _commonCsHost;

            }

        }

        
        public string IpCheckApi
        {
            get
            {        
                  
                return _ipCheckApi;
                

            }
        }
        
        /// <summary>
        /// Returns America only when a current area exists and its AreaType is exactly "America". A
        /// null area or any other string, including other casing, falls back to China.
        /// </summary>
        public AreaType GetAreaType()
        {
            LoginArea currentArea = LoginSetting.GetInstance().CurrentArea;

            if (currentArea != null && currentArea.AreaType == "America")
            {
                return AreaType.America;
            }
            
            return AreaType.China;
        }
        
        public void Init(string configPath)
        {
            LitJson.JsonData jsonData = JsonDataUtil.ReadFromFile(configPath);
            if (jsonData != null)
            {
                
                // Each US key is read only inside the block guarded by its domestic key, so a file
                // with only the US key leaves both fields empty.
                if (jsonData.ContainsKey("UcHost"))
                {
                    _ucHost = jsonData["UcHost"].AsString;
                    _usaUcHost = jsonData["USAUcHost"].AsString;
                }

                if (jsonData.ContainsKey("CsHost"))
                {
                    _csHost = jsonData["CsHost"].AsString;
                    _usaCsHost = jsonData["UsaCsHost"].AsString;
                }

                if (jsonData.ContainsKey("CommonCsHost"))
                {
                    _commonCsHost = jsonData["CommonCsHost"].AsString;
                    _usaCommonCsHost = jsonData["UsaCommonCsHost"].AsString;
                }

                if (jsonData.ContainsKey("IpCheckApi"))
                {
                    _ipCheckApi = jsonData["IpCheckApi"].AsString;
                }
            }
            
        }
    }
}
