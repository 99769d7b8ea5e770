namespace SolvoMex.StableLib.UI;

/// <summary>
/// Language keys of message boxes, grouped by what they name.
/// </summary>
public static class MessageKeys
{
    public static class Content
    {
        public const string NO_ENOUGH_MEMORY_DATA = "Message_NoEnoughMemoryData";
    }

    public static class Tools
    {
        public const string KANCOLLE = "Message_KanColle";
    }
}
