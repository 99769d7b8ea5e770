using Avalonia;
using Avalonia.Controls;
using Avalonia.Styling;
using System.Text.Json;

namespace SolvoMex.StableLib.Helper;

/// <summary>
/// It carries no arguments, so handlers learn nothing about which language was chosen.
/// </summary>
public delegate void LanguageChangedEventHandler();

/// <summary>
/// The program's texts. Each language is a JSON file (key to text) named by its code in
/// LanguageDirectory; the current language's texts are also application resources, so XAML
/// resource keys follow a change.
/// </summary>
public static class Lang
{
    public static readonly string LanguageDirectory = Path.Combine(AppContext.BaseDirectory, "Languages");

    public const string DefaultLanguageCode = "zh_CN";

    public static event LanguageChangedEventHandler? LanguageChanged;

    public static string CurrentLanguageCode { get; private set; } = string.Empty;

    private static Dictionary<string, string> Texts = [];

    private static Dictionary<string, LanguageInfo>? languageList;

    /// <summary>
    /// The shipped languages by code; a file's LanguageName entry names it.
    /// </summary>
    public static Dictionary<string, LanguageInfo> LanguageList
    {
        get
        {
            if (languageList != null) return languageList;
            var list = new Dictionary<string, LanguageInfo>();
            if (Directory.Exists(LanguageDirectory))
                foreach (var file in Directory.GetFiles(LanguageDirectory, "*.json").Order())
                {
                    var code = Path.GetFileNameWithoutExtension(file);
                    list[code] = new LanguageInfo(code, ReadTexts(code).GetValueOrDefault("LanguageName", code));
                }
            return languageList = list;
        }
    }

    private static Dictionary<string, string> ReadTexts(string code)
    {
        var path = Path.Combine(LanguageDirectory, code + ".json");
        return JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path))
            ?? throw new InvalidDataException(path);
    }

    /// <summary>
    /// Loads the language and makes it current; a language that cannot be read throws and
    /// leaves the current one in place.
    /// </summary>
    public static void SetLanguage(string code)
    {
        var texts = ReadTexts(code);
        Texts = texts;
        CurrentLanguageCode = code;
        var resources = Application.Current?.Resources;
        if (resources != null)
            foreach (var pair in texts) resources[pair.Key] = pair.Value;
        LanguageChanged?.Invoke();
    }

    /// <summary>
    /// The text of a key, or the key itself when it has none. A key of the form
    /// "zh_CN|text|en_US|text" carries its texts and gives the current language's part.
    /// </summary>
    public static string Get(string key)
    {
        if (Texts.TryGetValue(key, out var text)) return text;
        var parts = key.Split('|');
        if (parts.Length < 2 || parts.Length % 2 != 0) return key;
        for (var i = 0; i < parts.Length; i += 2)
            if (parts[i] == CurrentLanguageCode) return parts[i + 1];
        return parts[1];
    }

    public static string Format(string key, params object[] args) => string.Format(Get(key), args);
}

public sealed class LanguageInfo(string code, string name)
{
    public string Code { get; } = code;

    public string Name { get; } = name;

    public override string ToString() => Name;
}

/// <summary>
/// Area codes with a meaning of their own.
/// </summary>
public static class Language
{
    /// <summary>
    /// The area follows the system's own.
    /// </summary>
    public const string System = "System";
}
