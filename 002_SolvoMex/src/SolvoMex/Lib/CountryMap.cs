namespace SolvoMex.Lib {
    /// <summary>
    /// Two-letter region codes kept as constants so callers compare against one spelling.
    /// </summary>
    internal class CountryMap {
        public const string China = "CN";
        public const string HongKong = "HK";
        public const string Japan = "JP";
    }
}
