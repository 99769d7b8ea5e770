/*
 * Returns one of two fixed base addresses per call and moves to the other each time, under a lock
 * so concurrent callers alternate.
 */
using System;

internal sealed class StringPairSelector
{
    private static readonly string[] options;

    static StringPairSelector()
    {
        options = new string[] { StringDecoder.ckv(-2123413610), StringDecoder.ckv(-2123413619) };
        selectedIndex = new Random().Next(0, options.Length - 1);
        rotationCount = 0;
        selectionLock = new System.Threading.Lock();
    }

    private static int selectedIndex;

    private static int rotationCount;

    private static readonly System.Threading.Lock selectionLock;

    /// <summary>
    /// Takes the two base addresses in turn.
    /// </summary>
    public static string GetBaseUrl()
    {
        using (selectionLock.EnterScope())
        {
            var url = options[selectedIndex];
            // With two options, the index goes 0, 1, 0, 1 and so on.
            selectedIndex = (selectedIndex + 1) % options.Length;
            rotationCount++;
            return url;
        }
    }
}
