/*
 * Blueprint nodes that forward text messages through MessageHelper.BroadcastMsg, where the first
 * argument names the message and the optional second one carries the data.
 */
using System;
using BluePrint;
using UnityEngine;
using Welrazo.MessageHelper; //消息广播类，请重新导入

namespace BluePrintActionCommon
{
    class BPMsgBroadcastMsg : IBluePrintCom
    {
        [Obsolete("已丢弃，请使用 MsgBroadcast")]
        [BluePrintAttribute("MsgBroadcastWithStr", "MsgBroadcastWithStr")]
        public void MsgBroadcastWithStr(string data, string path)
        {
            MessageHelper.BroadcastMsg(path, data);
        }

        [BluePrintAttribute("MsgBroadcast", "MsgBroadcast", CodeComments = "广播，emsgType是路径，data是数据")]
        public void MsgBroadcast(string emsgType, string data)
        {
            MessageHelper.BroadcastMsg(emsgType, data);
        }

        /// <summary>
        /// Overloads MsgBroadcast by arity, and the attribute gives it its own node name so that
        /// the two nodes stay distinct.
        /// </summary>
        [BluePrintAttribute("MsgBroadcast_NoParam", "MsgBroadcast_NoParam", CodeComments = "广播，emsgType是路径")]
        public void MsgBroadcast(string emsgType)
        {
            MessageHelper.BroadcastMsg(emsgType);
        }

        [BluePrintAttribute("MsgBroadcastWithDictionary", "MsgBroadcastWithDictionary", CodeComments = "多广播，key是路径, value是数据")]
        public void MsgBroadcastWithDictionary(HashList hash)
        {
            // Sends one broadcast per entry in the HashList's key order, using ToString on both
            // key and value; a null value throws when converted.
            foreach (var key in hash.Keys)
            {
                MessageHelper.BroadcastMsg(key.ToString(), hash[key].ToString());
            }
        }
    }
}
