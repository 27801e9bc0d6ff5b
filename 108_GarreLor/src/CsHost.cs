/*
 * Serializable nested data shapes that hold an ip string and host lists grouped as api, upload and
 * download, with the download hosts split into private and public lists.
 */
using System;
using System.Collections.Generic;

namespace GarreLor
{
  #region 城市定位服务节点

  [Serializable]
  internal class CsHost
  {
    public string ip;
    public HostData data;

    [Serializable]
    public class HostData
    {
      public Hosts hosts;
      [Serializable]
      public class Hosts
      {
        public List<string> api;
        public Download download;
        [Serializable]
        public class Download
        {
          public List<string> privateHost;
          public List<string> publicHost;
        }
        public List<string> upload;
      }
    }

  }


  #endregion
}
