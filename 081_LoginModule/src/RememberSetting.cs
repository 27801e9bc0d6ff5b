/*
 * Keeps the list of remembered accounts in memory and mirrors it to a JSON file. Init loads the
 * file into a shared singleton. SaveItem and RemoveItem then rewrite the list, with the most
 * recent entry first, and write the whole list back through SaveRemeberSetting. An entry is
 * identified by account, account type, device key and area, and the device key comes from the
 * device id on Android or from the first active Ethernet adapter's MAC elsewhere.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using LitJson;
using UnityEngine;

namespace LoginModule
{
    internal class RememberSetting
    {
        private UserRemeber _userRemeber;
        private string _configPath;
        /// <summary>
        /// Eagerly created singleton; every caller shares this one instance.
        /// </summary>
        private static RememberSetting instance = new RememberSetting();

        public static RememberSetting GetInstance()
        {
            return instance;
        }

        public void Init(string configPath)
        {
            // Resets to an empty list before any early return, so a missing, empty or non-object
            // file leaves an empty list rather than null.
            GetInstance()._userRemeber = new UserRemeber();

            if (string.IsNullOrEmpty(configPath))
            {
                return;
            }

            // Stored only when the path is non-empty, and SaveRemeberSetting later writes to this
            // path.
            _configPath = configPath;
            if (!File.Exists(configPath))
            {
                return;
            }

            JsonData jsonData = JsonDataUtil.ReadFromFile(configPath);
            if (jsonData.IsEmpty())
            {
                return;
            }

            // Only a JSON object is accepted; a top-level array or value leaves the empty list in
            // place.
            if (jsonData.GetJsonType() != JsonType.Object)
            {
                return;
            }

            // Reads with Unity's JsonUtility, while saving uses LitJson, so the fields in
            // UserRemeber must suit both serializers.
            GetInstance()._userRemeber = JsonUtility.FromJson<UserRemeber>(jsonData.ToJson());
        }

        public UserRemeber GetUserRemeber()
        {
            return _userRemeber;
        }

        public void SaveItem(string account, string mackey, string token, bool isRemember, string accountType,DateTime serverTime)
        {
            // RemoveItem computes the key the same way, which is required for its match against
            // entries saved here.
            string mac = Application.platform == RuntimePlatform.Android ? GetDeviceID() : GetMacByNetworkInterface();
            UserRemeber.Item remeberItem = new UserRemeber.Item();
            remeberItem.Account = account;
            remeberItem.MacKey = mackey;
            // The token is kept only when remembering is requested, so an unremembered account is
            // stored without it.
            remeberItem.Tokens = isRemember ? token : string.Empty;
            remeberItem.IsRemember = isRemember;
            remeberItem.AccountType = accountType;
            // With no current area the key uses an empty area, which only matches entries saved
            // with no area.
            remeberItem.AreaType = LoginSetting.GetInstance().CurrentArea == null ? "" : LoginSetting.GetInstance().CurrentArea.AreaType;
            remeberItem.Mac = mac;
            // Server time minus local time, as TimeSpan text; for example, a server 5 minutes
            // ahead gives "00:05:00".
            remeberItem.TimeSpan = (serverTime - DateTime.Now).ToString();

            UserRemeber userRemeber = GetInstance().GetUserRemeber();
            // An absent or empty list becomes a new list holding just this entry.
            if (userRemeber == null || userRemeber.Items == null || userRemeber.Items.Count==0)
            {
                userRemeber = new UserRemeber();
                userRemeber.Items = new List<UserRemeber.Item>();
                userRemeber.Items.Add(remeberItem);
            }
            else
            {
                //移除旧的账户信息
                UserRemeber.Item item = userRemeber.Items.FirstOrDefault(o => o.Account == remeberItem.Account && o.AccountType == accountType && o.Mac == remeberItem.Mac && o.AreaType == remeberItem.AreaType);
                // An existing entry with the same four-part key is removed and the new one goes to
                // index 0; for example, saving B into [A, B] gives [B, A].
                if (item != null)
                {
                    userRemeber.Items.Remove(item);
                }

                //放到第一个去
                userRemeber.Items.Insert(0, remeberItem);
            }

            SaveRemeberSetting(userRemeber);
        }

        /**
         *  移除账号,需要清除密码
         */
        public void RemoveItem(string account, string accountType)
        {
            // Must match the key used in SaveItem, or no entry is found.
            string mac = Application.platform == RuntimePlatform.Android ? GetDeviceID() : GetMacByNetworkInterface();

            UserRemeber userRemeber = GetInstance().GetUserRemeber();
            if (userRemeber == null || userRemeber.Items == null || userRemeber.Items.Count ==0)
            {
                return;
            }

            string areaType = LoginSetting.GetInstance().CurrentArea == null ? "" : LoginSetting.GetInstance().CurrentArea.AreaType;
            // Collects every entry with this key, in case duplicates exist.
            List<UserRemeber.Item> item = userRemeber.Items.Where(o => o.Account == account && o.AccountType == accountType && o.Mac == mac && o.AreaType == areaType).ToList();
            if (item.Count > 0)
            {
                // The account stays listed but its MacKey and Tokens are cleared, and IsRemember,
                // type, area and time offset are copied from the first match.
                UserRemeber.Item temp = new UserRemeber.Item();
                temp.Account = account;
                temp.MacKey = string.Empty;
                temp.Tokens = string.Empty;
                temp.IsRemember = item[0].IsRemember;
                temp.AccountType = item[0].AccountType;
                temp.AreaType = item[0].AreaType;
                temp.Mac = mac;
                temp.TimeSpan = item[0].TimeSpan;

                foreach (UserRemeber.Item remove in item)
                {
                    userRemeber.Items.Remove(remove);
                }
                // The cleared entry moves to the front, like a fresh save.
                userRemeber.Items.Insert(0, temp);
            }
            // The file is rewritten even when nothing matched.
            SaveRemeberSetting(userRemeber);
        }

        private void SaveRemeberSetting(UserRemeber userRemeber)
        {
            GetInstance()._userRemeber = userRemeber;

            // Round-trips through LitJson's JsonData before writing the string to the file.
            JsonData jsonData = JsonMapper.ToObject(JsonMapper.ToJson(userRemeber));
            JsonDataUtil.WriteStringToFile(_configPath, jsonData.ToJson());
        }

        /// <summary>
        /// 获取第一个上线的外网连接设备的mac地址(WIN是获取mac地址最好的方式)
        /// </summary>
        /// <returns></returns>
        private string GetMacByNetworkInterface()
        {
            List<string> list = new List<string>();
            // Scans adapters in system order and stops at the first Ethernet adapter that is up;
            // if there is none it returns an empty string. The MAC is returned as hex digits
            // without separators.
            NetworkInterface[] infs = NetworkInterface.GetAllNetworkInterfaces();
            string mac=string.Empty;
            foreach (var nif in infs)
            {
                list.Add(nif.GetPhysicalAddress().ToString());
                //返回第一个上线的外网连接设备的mac地址
                if (nif.NetworkInterfaceType == NetworkInterfaceType.Ethernet
                    && nif.OperationalStatus == OperationalStatus.Up)
                {
                    mac = nif.GetPhysicalAddress().ToString();
                    break;
                }
            }
            return mac;
        }

        /// <summary>
        /// 获取设备id
        /// </summary>
        /// <returns></returns>
        public string GetDeviceID()
        {
            try
            {
                // Unity's per-device identifier is used as the device key on Android.
                return SystemInfo.deviceUniqueIdentifier;
            }
            catch (Exception)
            {
                return SystemInfo.deviceUniqueIdentifier;
            }
        }
    }
}
