/*
 * Holds process-wide lookup tables of host name strings, grouped in pairs of exact-host and
 * host-postfix sets. Every set starts empty, and the class neither fills nor reads them, so code
 * that loads entries must run before any lookup, or every lookup finds nothing.
 */
using System;
using System.Collections.Generic;

namespace SolvoMex
{
    [Serializable]
    class HostConstants
    {
        /// <summary>
        /// The default comparer makes membership exact and case-sensitive, so stored entries and
        /// queried hosts need the same casing.
        /// </summary>
        public static HashSet<string> Hosts_ForCN = new HashSet<string>();
        public static HashSet<string> Hosts_NeedJP = new HashSet<string>();
        public static HashSet<string> HostPostfixs_ForCN = new HashSet<string>();
        public static HashSet<string> HostPostfixs_NeedJP = new HashSet<string>();
        public static HashSet<string> ChinaMobileHosts = new HashSet<string>();
        public static HashSet<string> ChinaMobileHostsPostfixs = new HashSet<string>();
        /// <summary>
        /// The media socket proxy sets come in three groups, ForGFW, NeedJP and NeedHK, each with
        /// its own host and postfix set.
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
        public static HashSet<string> BlacklistHosts_ForCN = new HashSet<string>();
        public static HashSet<string> BlacklistHostPostfixs_ForCN = new HashSet<string>();
        public static HashSet<string> OtherPacHosts = new HashSet<string>();
        public static HashSet<string> OtherPacHostPostfixs = new HashSet<string>();
    }
}
