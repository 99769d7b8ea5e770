using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace SolvoMex.Lib
{
    /// <summary>
    /// What the last cache check found good: per file path its size, write time (Unix seconds),
    /// hash type and hash, kept as JSON at the path given. A file whose record still matches needs
    /// no hashing.
    /// </summary>
    public sealed class GameCacheCheckSave
    {
        public enum HashType
        {
            MD5,
            CRC32
        }

        public sealed record Entry(int Size, uint WriteTime, HashType Type, string Hash);

        private readonly string savePath;

        private readonly Dictionary<string, Entry> entries = new(StringComparer.Ordinal);

        /// <summary>
        /// Loads the records kept at the path; none when the file is missing or unreadable.
        /// </summary>
        public GameCacheCheckSave(string savePath)
        {
            this.savePath = savePath;
            try
            {
                if (File.Exists(savePath))
                    entries = JsonSerializer.Deserialize<Dictionary<string, Entry>>(File.ReadAllText(savePath)) ?? entries;
            }
            catch { }
        }

        public void Set(string path, int size, uint writeTime, HashType type, string hash) => entries[path] = new(size, writeTime, type, hash);

        public bool Check(string path, int size, uint writeTime, HashType type, string hash) =>
            entries.TryGetValue(path, out var entry) && entry == new Entry(size, writeTime, type, hash);

        public void Save()
        {
            var directory = Path.GetDirectoryName(savePath);
            if (!string.IsNullOrEmpty(directory)) Directory.CreateDirectory(directory);
            File.WriteAllText(savePath, JsonSerializer.Serialize(entries));
        }
    }
}
