namespace SolvoMex.Global
{
    /// <summary>
    /// Every string field defaults to empty rather than null, so reads need no null check.
    /// </summary>
    public sealed class DownloadResourceInfo
    {
        public string Url = string.Empty;

        public string Md5 = string.Empty;

        public string LocalPath = string.Empty;

        public string Version = string.Empty;

        public int Priority = 0;

        /// <summary>
        /// Starts at -1, outside any valid list position, until a position is assigned.
        /// </summary>
        public int Index = -1;

        /// <summary>
        /// Defaults to zero; uint caps a size at about 4 GiB.
        /// </summary>
        public uint Size = 0U;

        public string ETag = string.Empty;

        public uint Crc32 = 0U;

        public bool IsOptional = false;
    }
}
