/*
 * Wraps a NetworkStream as a non-seekable Stream whose writes and flushes pass straight to the
 * socket stream. Reads go to the network unless the private MemoryStream has bytes past its
 * position. The first chunk read from the network on the connection is also copied into that
 * MemoryStream.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

public sealed class BufferedNetworkStream : Stream
{
    private readonly NetworkStream _networkStream;
    private readonly MemoryStream _memoryStream;
    /// <summary>
    /// True until the first network read completes; cleared after that read's bytes are copied,
    /// even when the read returned 0 bytes.
    /// </summary>
    private bool isFirstChunkOnConnection;
    public BufferedNetworkStream(NetworkStream stream)
    {
        _networkStream = stream;
        _memoryStream = new MemoryStream();
        isFirstChunkOnConnection = true;
    }

    public override async Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
    {
        return await ReadAsync(buffer.AsMemory(offset, count), cancellationToken);
    }

    public override async ValueTask<int> ReadAsync(Memory<byte> buffer, CancellationToken cancellationToken = default)
    {
        // Bytes held past the MemoryStream's position are served before the socket is touched.
        // Right after the copy below, the position equals the length, so this branch is not taken
        // again through this method.
        if (_memoryStream.Position < _memoryStream.Length)
        {
            return await _memoryStream.ReadAsync(buffer, cancellationToken);
        }
        else
        {
            // ReadLength can be smaller than the buffer; only that many bytes are valid, which is
            // why the copy below slices to buffer[..ReadLength].
            int ReadLength = await _networkStream.ReadAsync(buffer, cancellationToken);
            if (isFirstChunkOnConnection == true)
            {
                // Only the connection's first chunk is copied in; the flag is cleared after it.
                await _memoryStream.WriteAsync(buffer[..ReadLength], cancellationToken);
                isFirstChunkOnConnection = false;
            }
            return ReadLength;
        }
    }

    override public Task WriteAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
    {
        return _networkStream.WriteAsync(buffer, offset, count, cancellationToken);
    }

    public override ValueTask WriteAsync(ReadOnlyMemory<byte> buffer, CancellationToken cancellationToken = default)
    {
        return _networkStream.WriteAsync(buffer, cancellationToken);
    }

    public override bool CanRead => true;
    public override bool CanSeek => false;
    public override bool CanWrite => true;
    /// <summary>
    /// Length and Position throw, matching CanSeek being false.
    /// </summary>
    public override long Length => throw new NotSupportedException();
    public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }

    public override void Flush() => _networkStream.Flush();

    /// <summary>
    /// The synchronous read blocks the calling thread on the async path, so the first-chunk copy
    /// also happens for callers of Read.
    /// </summary>
    public override int Read(byte[] buffer, int offset, int count) => ReadAsync(buffer, offset, count).GetAwaiter().GetResult();

    public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
    public override void SetLength(long value) => throw new NotSupportedException();
    /// <summary>
    /// The synchronous write blocks on the async byte-array overload.
    /// </summary>
    public override void Write(byte[] buffer, int offset, int count) => WriteAsync(buffer, offset, count).GetAwaiter().GetResult();
}
