using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

internal sealed partial class KeyMaterial
{
    private static readonly byte[] ModuleList = Encoding.ASCII.GetBytes("ModuleList");

    /// <summary>
    /// This matches both CRLF and bare LF line endings, so text from either platform splits the
    /// same way.
    /// </summary>
    [GeneratedRegex("\\r\\n|\\n")]
    private static partial Regex TokenPatternRegex();
}
