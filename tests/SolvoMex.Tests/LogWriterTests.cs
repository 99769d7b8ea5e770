using SolvoMex.Lib;
using Xunit;

namespace SolvoMex.Tests;

public class LogWriterTests
{
    [Fact]
    public void WriterAppendsAStampedEntryAndMakesTheFolder()
    {
        var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString(), "logs", "test.log");
        var writer = new LogWriter(path);
        writer.Writer("first");
        writer.Writer("second");
        var lines = File.ReadAllLines(path);
        // Two entries give six lines, three each, with the text second in each and the file ending
        // on an empty line.
        Assert.Equal(6, lines.Length);
        Assert.Equal("first", lines[1]);
        Assert.Equal("second", lines[4]);
        Assert.Equal(string.Empty, lines[5]);
    }
}
