using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

/// <summary>
/// Files embedded in the program, found by the end of their resource name; null when there is
/// none.
/// </summary>
internal static class ResourceHelper
{
    public static byte[]? GetResourceBytes(string name)
    {
        var assembly = Assembly.GetExecutingAssembly();
        var resource = assembly.GetManifestResourceNames().FirstOrDefault(x => x.EndsWith(name, StringComparison.OrdinalIgnoreCase));
        if (resource == null) return null;
        using var stream = assembly.GetManifestResourceStream(resource)!;
        using var memory = new MemoryStream();
        stream.CopyTo(memory);
        return memory.ToArray();
    }

    public static string? GetJavascript(string name)
    {
        var bytes = GetResourceBytes(name);
        return bytes == null ? null : Encoding.UTF8.GetString(bytes);
    }
}
