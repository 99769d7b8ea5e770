/// <summary>
/// Stand-in for the program's hidden-string decoder: it decodes nothing. Both members return the
/// number's own text, so every hidden string reads as its id (see README, Hidden strings).
/// </summary>
internal static class StringDecoder
{
    public static string ckv(int id) => id.ToString();

    public static string Decode(int id) => id.ToString();
}
