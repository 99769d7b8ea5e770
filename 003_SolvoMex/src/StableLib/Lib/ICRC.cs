/*
 * Running checksum: Reset, feed values or buffer slices, read Value.
 */
namespace SolvoMex.StableLib.Lib;
public interface ICRC
{
    long Value { get; }

    void Reset();

    void Crc(int bval);

    void Crc(byte[] buffer);

    void Crc(byte[] buf, int off, int len);
}
