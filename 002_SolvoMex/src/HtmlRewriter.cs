using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

internal sealed partial class HtmlRewriter
{
    private static readonly byte[] ModuleList = Encoding.ASCII.GetBytes("ModuleList");

    /// <summary>
    /// This matches both CRLF and bare LF line endings, so text from either platform splits the
    /// same way.
    /// </summary>
    [GeneratedRegex("\\r\\n|\\n")]
    private static partial Regex LineBreakRegex();

    /// <summary>
    /// Adds a style before the page's closing head tag: hideHead is a selector to hide, and a
    /// server filter (an element id or a class) leaves only that element shown in the body. A page
    /// without a head is returned unchanged.
    /// </summary>
    public static byte[] RewriteHtml(byte[] html, string hideHead, string elementId, string className)
    {
        var rules = new StringBuilder();
        if (!string.IsNullOrEmpty(hideHead)) rules.Append(hideHead).Append("{display:none!important}");
        if (!string.IsNullOrEmpty(elementId)) rules.Append("body>*:not(#").Append(elementId).Append("){display:none!important}");
        if (!string.IsNullOrEmpty(className)) rules.Append("body>*:not(.").Append(className).Append("){display:none!important}");
        if (rules.Length == 0) return html;

        var lines = LineBreakRegex().Split(Encoding.UTF8.GetString(html));
        for (var i = 0; i < lines.Length; i++)
        {
            var at = lines[i].IndexOf("</head>", StringComparison.OrdinalIgnoreCase);
            if (at < 0) continue;
            lines[i] = lines[i].Insert(at, "<style>" + rules + "</style>");
            return Encoding.UTF8.GetBytes(string.Join("\n", lines));
        }
        return html;
    }
}
