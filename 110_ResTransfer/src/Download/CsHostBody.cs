/*
 * Plain serializable data holder for a host lookup result: an ip string plus nested lists of api,
 * upload and download hosts. The download hosts are further split into private and public lists.
 * It has no logic.
 */
using System;
using System.Collections.Generic;
namespace ResTransfer.Download
{
    [Serializable]
    class CsHostBody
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

                 };

                 public List<string> upload;
            };
        };
    };


}
