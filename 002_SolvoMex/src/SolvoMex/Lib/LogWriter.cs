using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace SolvoMex.Lib
{
    /// <summary>
    /// Appends timestamped entries to a single log file, one writer at a time per instance.
    /// </summary>
    internal class LogWriter
    {
        private readonly Lock WriteLock = new();

        private readonly string _logFilePath;

        //构造方法
        public LogWriter(string logfilepath)
        {
            _logFilePath = logfilepath;
        }

        public void Writer(string text)
        {
            // The lock covers only this instance, so two writers on the same path can still
            // interleave.
            using (WriteLock.EnterScope())
            {
                var dir = Path.GetDirectoryName(_logFilePath);
                // GetDirectoryName returns null for a root path, and that case skips folder
                // creation.
                if (dir != null && !Directory.Exists(dir)) Directory.CreateDirectory(dir);
                using StreamWriter sw = new(_logFilePath, true);
                // Each entry is a stamp line, the text, then a blank line as separator.
                sw.WriteLine(string.Format(StringDecoder.ckv(-2123399283), DateTime.Now.ToString(StringDecoder.ckv(-2123399227))));
                sw.WriteLine(text);
                sw.WriteLine();
            }
        }

        /// <summary>
        /// Calls and their argument evaluation are removed unless DEBUG_LOG is defined at the call
        /// site.
        /// </summary>
        [Conditional("DEBUG_LOG")]
        public void DebugWriter(string text)
        {
            Writer(text);
        }
    }
}
