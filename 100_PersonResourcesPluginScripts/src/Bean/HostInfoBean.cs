/*
 * Holds three host string fields, each public and with no initializer.
 */
namespace PersonResourcesPlugin.Scripts.Bean
{
    internal class HostInfoBean
    {
        public string NdrHost;
        public string CsHost;
        public string UcHost;
    }
}
