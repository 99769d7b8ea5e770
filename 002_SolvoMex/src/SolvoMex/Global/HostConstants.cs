using System;
using System.Collections.Generic;

namespace SolvoMex.Global
{
    [Serializable]
    class HostConstants
    {
        /// <summary>
        /// Holds no instance state; every member is static.
        /// </summary>
        public HostConstants()
        {

        }

        /// <summary>
        /// Static mutable sets shared process-wide and empty at startup; HashSet is not
        /// thread-safe, so fill them before concurrent lookups.
        /// </summary>
        public static HashSet<string> Hosts_ForCN = new HashSet<string>();
        public static HashSet<string> Hosts_NeedJP = new HashSet<string>();
        /// <summary>
        /// Default string comparer is ordinal and case-sensitive, so entries and lookups must share
        /// one casing.
        /// </summary>
        public static HashSet<string> HostPostfixs_ForCN = new HashSet<string>();
        public static HashSet<string> HostPostfixs_NeedJP = new HashSet<string>();

        public static HashSet<string> ChinaMobileHosts = new HashSet<string>();
        public static HashSet<string> ChinaMobileHostsPostfixs = new HashSet<string>();

        /// <summary>
        /// Exact-host sets pair with the matching Postfixs sets below, which hold suffixes.
        /// </summary>
        public static HashSet<string> NeedMediaSocketProxyHosts_ForGFW = new HashSet<string>();
        public static HashSet<string> NeedMediaSocketProxyHosts_NeedJP = new HashSet<string>();
        public static HashSet<string> NeedMediaSocketProxyHosts_NeedHK = new HashSet<string>();
        public static HashSet<string> NeedMediaSocketProxyHostPostfixs_ForGFW = new HashSet<string>();
        public static HashSet<string> NeedMediaSocketProxyHostPostfixs_NeedJP = new HashSet<string>();
        public static HashSet<string> NeedMediaSocketProxyHostPostfixs_NeedHK = new HashSet<string>();

        public static HashSet<string> HaveStaticFileCdnHosts_ForCN = new HashSet<string>();
        public static HashSet<string> HaveStaticFileCdnHostPostfixs_ForCN = new HashSet<string>();

        public static HashSet<string> DisableMediaCnJumpHosts = new HashSet<string>();
        public static HashSet<string> DisableMediaCnJumpHostPostfixs = new HashSet<string>();

        //云黑名单
        public static HashSet<string> BlacklistHosts_ForCN = new HashSet<string>();
        public static HashSet<string> BlacklistHostPostfixs_ForCN = new HashSet<string>();

        public static HashSet<string> OtherPacHosts = new HashSet<string>();
        public static HashSet<string> OtherPacHostPostfixs = new HashSet<string>();

        //需要使用CloudFlare的dns服务器进行解析的host
        public static HashSet<string> Hosts_NeedCloudFlareDNS = new HashSet<string>();
        public static HashSet<string> HostPostfixs_NeedCloudFlareDNS = new HashSet<string>();
    }
}
