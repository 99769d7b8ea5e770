using System;
using System.Collections.Generic;
using System.IO;
using SolvoMex.Global;
using SolvoMex.StableLib.Helper;

namespace SolvoMex.Lib {
    internal class FileManager {

        /// <summary>
        /// Gathers matching files from the predefined folder, the application folder and the
        /// language folder, then deletes each one and ignores any failure.
        /// </summary>
        public static void ClearOldFiles() {
            List<string> files = new List<string>();
            if (Directory.Exists(Predefine.ProgramDirectory)) files.AddRange(Directory.GetFiles(Predefine.ProgramDirectory, StringDecoder.ckv(-2123405026)));
            string baseDir = AppDomain.CurrentDomain.BaseDirectory;
            // The application folder is skipped when it equals the predefined folder once trailing
            // backslashes are dropped, so no file is listed twice.
            if (baseDir.TrimEnd('\\') != Predefine.ProgramDirectory.TrimEnd('\\') && Directory.Exists(baseDir)) files.AddRange(Directory.GetFiles(baseDir, StringDecoder.ckv(-2123405026)));
            if (Directory.Exists(Lang.LanguageDirectory)) files.AddRange(Directory.GetFiles(Lang.LanguageDirectory, StringDecoder.ckv(-2123405026)));
            foreach (string file in files) {
                try {
                    // GetFiles returns full paths, so Combine yields the file path itself and
                    // Predefine.ProgramDirectory has no effect here.
                    File.Delete(Path.Combine(Predefine.ProgramDirectory, file));
                } catch { }
            }
        }
 
    }
}
