using System.IO;
using System.IO.Compression;

/// <summary>
/// Unpacks a body kept in the lines' packed form: gzip data whose first four bytes are masked with
/// "STLN" (as ProxyClient unmasks line responses). Anything else is returned as it is, from its
/// start.
/// </summary>
internal static class PackedStream
{
    private static readonly byte[] Mask = "STLN"u8.ToArray();

    public static Stream Unpack(Stream stream)
    {
        stream.Position = 0;
        var head = new byte[4];
        var read = stream.ReadAtLeast(head, head.Length, false);
        stream.Position = 0;
        if (read < 4 || (head[0] ^ Mask[0]) != 0x1f || (head[1] ^ Mask[1]) != 0x8b || (head[2] ^ Mask[2]) != 0x08) return stream;

        var packed = new MemoryStream();
        stream.CopyTo(packed);
        var bytes = packed.GetBuffer();
        for (var i = 0; i < 4; i++) bytes[i] ^= Mask[i];
        packed.Position = 0;
        var unpacked = new MemoryStream();
        using (var gzip = new GZipStream(packed, CompressionMode.Decompress)) gzip.CopyTo(unpacked);
        stream.Dispose();
        unpacked.Position = 0;
        return unpacked;
    }
}
