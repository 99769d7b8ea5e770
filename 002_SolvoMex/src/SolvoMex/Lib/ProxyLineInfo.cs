using System;
using System.Collections.Generic;
using System.Threading;
using SolvoMex.Global;

namespace SolvoMex.Lib {
    /// <summary>
    /// One proxy line: rotates primary and secondary endpoints, skips those cooling down, and
    /// cycles ports, all under one lock.
    /// </summary>
    internal sealed class ProxyLineInfo {
        public bool IsEnabled = false;
        private readonly List<ThrottleState> primaryLines = new List<ThrottleState>();
        private readonly List<ThrottleState> secondaryLines = new List<ThrottleState>();
        private readonly ushort[] ports = [];
        public ushort Port = 0;
        private readonly Lock syncLock = new Lock();
        private int primaryIndex = 0;
        private int secondaryIndex = 0;
        private int portIndex = 0;
        public string Name = string.Empty;
        public string Note = string.Empty;
        public ConnectionKind Kind = default;
        private ThrottleState currentPrimary = null;
        private DateTime primarySelectedAt = default;
        private ThrottleState currentSecondary = null;
        private DateTime secondarySelectedAt = default;
        public ProxyLineInfo(string primaryTemplate, ushort maxRequests, ushort windowSize, string[] primaryHosts, string secondaryTemplate, string[] secondaryHosts, ushort[] portList, ushort port) {
            if (primaryHosts != null && primaryHosts.Length != 0) {
                foreach (string host in primaryHosts) {
                    ThrottleState line = new ThrottleState();
                    line.Label = primaryTemplate.Replace(StringDecoder.ckv(-2123409887), host);
                    line.MaxRequests = maxRequests;
                    line.WindowSize = windowSize;
                    primaryLines.Add(line);
                }
            }
            // A random start spreads load across instances; Next(0, 0) returns 0 when the list is
            // empty.
            primaryIndex = new Random().Next(0, primaryLines.Count);
            if (secondaryTemplate != null && secondaryHosts != null && secondaryHosts.Length != 0) {
                foreach (string host in secondaryHosts) {
                    ThrottleState line = new ThrottleState();
                    line.Label = secondaryTemplate.Replace(StringDecoder.ckv(-2123409887), host);
                    secondaryLines.Add(line);
                }
            }
            secondaryIndex = new Random().Next(0, secondaryLines.Count);
            ports = portList ?? [];
            Port = port;
        }

        /// <summary>
        /// Keeps the current primary for up to 10 seconds while it has not failed,
        /// otherwise walks the list round-robin.
        /// </summary>
        public ThrottleState NextPrimary() {
            using Lock.Scope _ = syncLock.EnterScope();
            // The age check uses UtcNow while the cooldown checks use Now, so the two are on
            // different clocks.
            if (currentPrimary != null && (DateTime.UtcNow - primarySelectedAt).TotalSeconds < 10 && currentPrimary.GetFailedAt().Ticks == 0) return currentPrimary;
            int times = 0;
            while (true) {
                if (primaryIndex >= primaryLines.Count) primaryIndex = 0;
                ThrottleState line = primaryLines[primaryIndex];
                primaryIndex++;
                // Takes an endpoint once more than 10 minutes have passed since it failed.
                if ((DateTime.Now - line.GetFailedAt()).TotalMinutes > 10) {
                    if (line != currentPrimary) { currentPrimary = line; primarySelectedAt = DateTime.UtcNow; }
                    return line;
                }
                times++;
                // After every endpoint fails the check, all are restored and the scan starts
                // again; an empty list throws on indexing.
                if (times > primaryLines.Count - 1) { times = 0; foreach (ThrottleState item in primaryLines) item.Restore(); }
            }
        }

        public ThrottleState NextSecondary() {
            using Lock.Scope _ = syncLock.EnterScope();
            // A secondary stays chosen for 300 seconds regardless of its state until
            // ResetSecondary clears it.
            if (currentSecondary != null && (DateTime.UtcNow - secondarySelectedAt).TotalSeconds < 300) return currentSecondary;
            int times = 0;
            while (true) {
                if (secondaryIndex >= secondaryLines.Count) secondaryIndex = 0;
                ThrottleState line = secondaryLines[secondaryIndex];
                secondaryIndex++;
                if ((DateTime.Now - line.GetFailedAt()).TotalMinutes > 10) {
                    if (line != currentSecondary) { currentSecondary = line; secondarySelectedAt = DateTime.UtcNow; }
                    return line;
                }
                times++;
                if (times > secondaryLines.Count - 1) { times = 0; foreach (ThrottleState item in secondaryLines) item.Restore(); }
            }
        }

        /// <summary>
        /// Wraps to the first port after the last; an empty port list throws.
        /// </summary>
        public ushort NextPort() { using Lock.Scope _ = syncLock.EnterScope(); if (portIndex >= ports.Length) portIndex = 0; return ports[portIndex++]; }
        public void ResetSecondary() { using Lock.Scope _ = syncLock.EnterScope(); currentSecondary = null; }
        public int PrimaryCount() { using Lock.Scope _ = syncLock.EnterScope(); return primaryLines.Count; }
        public int SecondaryCount() { using Lock.Scope _ = syncLock.EnterScope(); return secondaryLines.Count; }
        public override string ToString() { return Name; }
    }
}
