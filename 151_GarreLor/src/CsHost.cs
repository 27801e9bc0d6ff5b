/*
 * Shape of a host record: an ip plus data.hosts, which holds lists of api and upload host strings
 * and, under download, separate private and public host lists.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace GarreLor
{
    [System.Serializable]
    class CsHost
    {

        [System.Serializable]
        public class HostData
        {
            [System.Serializable]
            public class Hosts
            {
                [System.Serializable]
                public class Download
                {
                    public List<string> privateHost;
                    public List<string> publicHost;
                }
                public List<string> api;
                public Download download;
                public List<string> upload;
            }
            public Hosts hosts;
        }

        /// <summary>
        /// None of these members is given an initial value, so any section left unset stays null.
        /// </summary>
        public string ip;
        public HostData data;
    }
}
