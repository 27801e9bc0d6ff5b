/*
 * Data holder filled by JsonUtility from channel JSON, so field names must match its keys.
 */
using UnityEngine;
 
 namespace CloudStatistic
  {
     public class ChannelInfo
     {
       public  int envType;
       public  bool isDebug;
       public  string channelName;
       public  string appKey;
       public string appVersion;
       public string channelId;
    }
}
