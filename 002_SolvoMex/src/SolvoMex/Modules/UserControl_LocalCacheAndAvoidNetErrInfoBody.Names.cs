using System.IO;
using System.Linq;

namespace SolvoMex.Modules
{
    public partial class UserControl_LocalCacheAndAvoidNetErrInfoBody
    {
        private const string NameKey__TextBlock_LocalCacheProgressTitle = nameof(TextBlock_LocalCacheProgressTitle);
        private const string NameKey__TextBlock_LocalCacheProgressValue = nameof(TextBlock_LocalCacheProgressValue);
        private const string NameKey__TextBlock_AvoidNetErrCountTitle = nameof(TextBlock_AvoidNetErrCountTitle);
        private const string NameKey__TextBlock_AvoidNetErrCountValue = nameof(TextBlock_AvoidNetErrCountValue);
        private const string NameKey__Button_CheckGameCacheCrc32 = nameof(Button_CheckGameCacheCrc32);

        /// <summary>
        /// How many files the folder and its subfolders hold; 0 when it does not exist.
        /// </summary>
        public static long CountFiles(string directory) =>
            Directory.Exists(directory) ? Directory.EnumerateFiles(directory, "*", SearchOption.AllDirectories).LongCount() : 0;
    }

    /// <summary>
    /// Language keys of the cache panel.
    /// </summary>
    internal static class Config
    {
        public static class Key_
        {
            public const string your_confirm_will_clear_caching_and_check = nameof(your_confirm_will_clear_caching_and_check);
            public const string wait = nameof(wait);
            public const string waiting_wait = nameof(waiting_wait);
        }

        public static class Key__
        {
            public const string CrcConfirmTitle = nameof(CrcConfirmTitle);
        }
    }
}
