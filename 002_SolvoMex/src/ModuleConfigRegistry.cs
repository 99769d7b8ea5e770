using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;
using SolvoMex.Global;

/// <summary>
/// Keeps each module's config, the static class ModuleConfig of its namespace, as JSON in
/// Data/Modules/&lt;namespace&gt;.json: its public static settings by name.
/// </summary>
internal static class ModuleConfigRegistry
{
    /// <summary>
    /// For namespace SolvoMex.Modules.ShiroproRe this is Modules/SolvoMex.Modules.ShiroproRe.json
    /// in the data folder.
    /// </summary>
    public static string GetConfigPath(string moduleNamespace) => Path.Combine(Predefine.DataDirectory, "Modules", moduleNamespace + ".json");

    /// <summary>
    /// The type must be in this assembly and be named by its full namespace; otherwise this throws
    /// ArgumentException.
    /// </summary>
    private static Type GetConfigType(string moduleNamespace) =>
        typeof(ModuleConfigRegistry).Assembly.GetType(moduleNamespace + ".ModuleConfig")
        ?? throw new ArgumentException(moduleNamespace);

    /// <summary>
    /// Called by each ModuleConfig's static constructor: loads its saved values over the defaults.
    /// A value that cannot be read keeps its default.
    /// </summary>
    public static void Register(string moduleNamespace)
    {
        var path = GetConfigPath(moduleNamespace);
        // With no file, every setting keeps its default.
        if (!File.Exists(path)) return;
        JsonObject saved;
        // Unreadable JSON keeps all defaults. JSON that is not an object becomes an empty one, so
        // nothing is set.
        try { saved = JsonNode.Parse(File.ReadAllText(path)) as JsonObject ?? []; }
        catch { return; }
        foreach (var member in Settings(GetConfigType(moduleNamespace)))
        {
            // A missing key or a JSON null leaves the default in place.
            if (!saved.TryGetPropertyValue(member.Name, out var node) || node == null) continue;
            // Each member fails on its own: a value of the wrong type is skipped and the rest
            // still load.
            try
            {
                if (member is FieldInfo field) field.SetValue(null, node.Deserialize(field.FieldType));
                else if (member is PropertyInfo property) property.SetValue(null, node.Deserialize(property.PropertyType));
            }
            catch { }
        }
    }

    public static void Save(string moduleNamespace) => Serialize(GetConfigType(moduleNamespace), GetConfigPath(moduleNamespace));

    /// <summary>
    /// Rewrites the whole file from the current values, so saved keys the type no longer has are
    /// dropped.
    /// </summary>
    public static void Serialize(Type configType, string path)
    {
        var json = new JsonObject();
        foreach (var member in Settings(configType))
        {
            var value = member is FieldInfo field ? field.GetValue(null) : ((PropertyInfo)member).GetValue(null);
            json[member.Name] = JsonSerializer.SerializeToNode(value);
        }
        Directory.CreateDirectory(Path.GetDirectoryName(path)!);
        File.WriteAllText(path, json.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
    }

    /// <summary>
    /// Const and readonly fields and one-way properties are neither loaded nor saved.
    /// </summary>
    private static MemberInfo[] Settings(Type configType) =>
    [
        .. configType.GetFields(BindingFlags.Public | BindingFlags.Static).Where(x => !x.IsLiteral && !x.IsInitOnly),
        .. configType.GetProperties(BindingFlags.Public | BindingFlags.Static).Where(x => x.CanRead && x.CanWrite),
    ];
}
