namespace SolvoMex.StableLib.Lib;

/// <summary>
/// CRC-32 (IEEE 802.3, reflected polynomial 0xEDB88320), as zip and PNG use it.
/// </summary>
public sealed class Crc32 : ICRC
{
    private static readonly uint[] Table = BuildTable();

    /// <summary>
    /// Starts with all bits set, as the standard requires. Reset must restore this before a new
    /// input.
    /// </summary>
    private uint crc = 0xFFFFFFFF;

    /// <summary>
    /// Final inversion of all bits: the bytes of ASCII "123456789" give 0xCBF43926.
    /// </summary>
    public long Value => ~crc & 0xFFFFFFFFL;

    public void Reset() => crc = 0xFFFFFFFF;

    /// <summary>
    /// Only the low eight bits of bval take part.
    /// </summary>
    public void Crc(int bval) => crc = Table[(crc ^ (uint)bval) & 0xFF] ^ (crc >> 8);

    public void Crc(byte[] buffer) => Crc(buffer, 0, buffer.Length);

    public void Crc(byte[] buf, int off, int len)
    {
        for (var i = off; i < off + len; i++) Crc(buf[i]);
    }

    private static uint[] BuildTable()
    {
        var table = new uint[256];
        for (uint n = 0; n < 256; n++)
        {
            var c = n;
            for (var k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
            table[n] = c;
        }
        return table;
    }
}
