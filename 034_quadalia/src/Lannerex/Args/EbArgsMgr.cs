/*
 * Reads the launch arguments once and caches them. The arguments are Base64-encoded JSON behind a
 * "LannerexArgs:" prefix, read from a file in the editor or from the process command line
 * otherwise, which is the same format EncodeEbArgs produces. The decoded text is kept as it is,
 * deserialized into EbArgs, and if EbArgs names an existing config file, that file's keys are
 * copied into a HostConfig. GetOriArgs and GetHostConfig only return what an earlier GetEbArgs
 * call stored, so before that they return null.
 */
using quadalia.HttpClicent;
using quadalia.Util;
using quadalia.Log;
using quadalia.Main;
using LitJson;
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.IO;
using System.Text;

namespace Lannerex.Args
{
    class EbArgsMgr
    {
        static EbArgs _ebArgs;
        static HostConfig _hostConfig;
        static string _oriArgs;

        internal static string EncodeEbArgs(EbArgs args)
        {
            string jsonArgs = JsonMapper.ToJson(args);
            return "LannerexArgs:" + Base64.Encode(jsonArgs);
        }

        internal static EbArgs GetEbArgs(bool isEditor = false, string tempPath = "")
        {
            // Once _ebArgs is set, later calls return it without reading again, and isEditor and
            // tempPath are then ignored.
            if (_ebArgs != null)
            {
                return _ebArgs;
            }

            string eaStr = string.Empty;
            if (isEditor)
            {
                StreamReader read = new StreamReader(@"" + tempPath, Encoding.UTF8);
                eaStr = read.ReadToEnd();
                // The editor file holds the same prefixed text as the command-line argument, so
                // stripping the prefix leaves just the Base64 payload.
                eaStr = eaStr.Replace("LannerexArgs:", "");
            }
            else
            {
                string[] args = Environment.GetCommandLineArgs();
                foreach (var arg in args)
                {
                    // Only the first argument containing the marker is used. For
                    // "LannerexArgs:eyJ..." the split gives two parts and the second is the
                    // payload; any other part count leaves eaStr empty.
                    if (arg.Contains("LannerexArgs"))
                    {
                        var array = arg.Split(':');
                        if (array.Length != 2)
                        {
                            break;
                        }
                        else
                        {
                            eaStr = array[1];
                            break;
                        }
                    }
                }
            }

            
            // If no payload was found or decoding fails, oriArgs is empty, and JObject.Parse
            // throws on empty text, so the method returns null.
            string oriArgs = Base64.Decode(eaStr);
            _oriArgs = oriArgs;
            try
            {
                JObject jo = JObject.Parse(oriArgs);
                _ebArgs = jo.ToObject<EbArgs>();
                if (_ebArgs != null)
                {
                    var configFilePath = _ebArgs.ConfigFilePath;
                    if (!string.IsNullOrEmpty(configFilePath) && File.Exists(configFilePath))
                    {
                        var jd = JsonData.ReadFromFile(configFilePath);

                        // A HostConfig is built only when the config file exists; otherwise
                        // _hostConfig keeps its earlier value, which is null on first use.
                        _hostConfig = new HostConfig();
                        _hostConfig.NdrHost = GetConfigValue(jd, "NdrHost");
                        _hostConfig.CsHost = GetConfigValue(jd, "CsHost");
                        _hostConfig.UcHost = GetConfigValue(jd, "UcHost");
                        _hostConfig.BsHost = GetConfigValue(jd, "BsHost");
                        _hostConfig.BsArea = GetConfigValue(jd, "BsArea");
                        _hostConfig.BsLanguage = GetConfigValue(jd, "BsLanguage");
                        _hostConfig.MmoServer = GetConfigValue(jd, "MmoServer");
                        _hostConfig.MmoPort = GetConfigValue(jd, "MmoPort");
                        _hostConfig.LobbyArea = GetConfigValue(jd, "LobbyArea");
                        _hostConfig.LobbyLanguage = GetConfigValue(jd, "LobbyLanguage");
                    }
                }
                
                // The SDK is told that argument loading finished only after a successful parse,
                // whether or not a config file was read.
                EbGameSdk.Instance.SetArgsFinish();          
            }
            catch (Exception)
            {
                return null;
            }
            return _ebArgs;
        }

        private static string GetConfigValue(JsonData jd, string key)
        {
            // Missing keys become an empty string rather than null, so every HostConfig field is
            // non-null after loading.
            if (jd.ContainsKey(key))
            {
                return jd[key].AsString;
            }

            return "";
        }

        internal static string GetOriArgs()
        {
            return _oriArgs;
        }

        internal static HostConfig GetHostConfig()
        {
            return _hostConfig;
        }
    }


    /// <summary>
    /// The field names must match the JSON keys, because both JsonMapper and Newtonsoft map fields
    /// by name.
    /// </summary>
    public class EbArgs
    {
        public string EbUserId;
        public string UserName;
        public string AccountId;
        public string AccessToken;
        public string MacKey;
        public double TimeStamp;
        public string GameId;
        public string Name;
        public string Version;
        public string LogoResId;
        public string PackageGuid;
        public string PackagePath;
        public string ConfigFilePath;
    }
}
