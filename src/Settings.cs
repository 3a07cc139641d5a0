/*
 * Keeps the user's settings in one JSON file in the application data folder: Default is read once,
 * callers change its properties in place and Save writes the whole object back. A missing or
 * unreadable file gives the initializer defaults.
 */
using System.Text.Json;

namespace welvaNor;

/// <summary>
/// The user's settings, kept between runs in a JSON file in the user's application data folder.
/// </summary>
public sealed class Settings
{
    static readonly string file = Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "welvaNor", "user.json");

    public static Settings Default { get; } = Load();

    public string PreferredPort { get; set; } = string.Empty;
    public string Comments { get; set; } = string.Empty;
    public string BtDeviceNames { get; set; } = string.Empty;
    public string RemoteFont { get; set; } = "Consolas";
    public float SmlFontP { get; set; } = 8f;
    public float MedFontP { get; set; } = 12f;
    public float LrgFontP { get; set; } = 16f;
    public int SmlFontX { get; set; } = 1;
    public int SmlFontY { get; set; } = 2;
    public int MedFontX { get; set; } = 2;
    public int MedFontY { get; set; } = 4;
    public int LrgFontX { get; set; } = 3;
    public int LrgFontY { get; set; } = 6;

    static Settings Load()
    {
        try
        {
            // Properties absent from the file keep their initializer values, and a file holding
            // JSON null also gives the defaults.
            return JsonSerializer.Deserialize<Settings>(File.ReadAllText(file)) ?? new();
        }
        catch
        {
            return new();
        }
    }

    public void Save()
    {
        try
        {
            // The folder is created on the first save; an existing one is left as it is.
            Directory.CreateDirectory(Path.GetDirectoryName(file)!);
            File.WriteAllText(file, JsonSerializer.Serialize(this));
        }
        catch
        {
            Deb.Outs("Unable to save the settings");
        }
    }
}
