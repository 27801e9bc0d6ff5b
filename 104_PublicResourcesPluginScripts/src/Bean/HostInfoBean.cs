/*
 * Serializable holder for three host address strings, one per service.
 */
using System;

namespace PublicResourcesPlugin.Scripts.Bean
{

    [Serializable]
    public class HostInfoBean
    {
        public string NdrHost;
        public string CsHost;
        public string UcHost;
    }

}
