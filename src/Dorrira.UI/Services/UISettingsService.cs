/*
 * Reads the UI settings from a JSON file once, at construction, and writes the in-memory Settings
 * back when Save is called; a missing, null or unreadable file falls back to defaults with Theme
 * "Light".
 */
using System.IO;
using System.Text.Json;

namespace Dorrira.UI.Services
{
    public class UISettings
    {
        public string Theme { get; set; } = "Light"; // "Light" oder "Dark"
    }

    public class UISettingsService
    {
        /// <summary>
        /// The path is relative, so it resolves against the process's current working directory.
        /// </summary>
        private const string FileName = "ui-settings.json";

        public UISettings Settings { get; private set; }

        public UISettingsService()
        {
            Settings = Load();
        }

        private UISettings Load()
        {
            if (!File.Exists(FileName))
                return new UISettings();

            try
            {
                var json = File.ReadAllText(FileName);
                // The JSON literal null deserializes to null, which is why there is a second
                // fallback here.
                return JsonSerializer.Deserialize<UISettings>(json) ?? new UISettings();
            }
            catch
            {
                return new UISettings();
            }
        }

        public void Save()
        {
            var json = JsonSerializer.Serialize(Settings, new JsonSerializerOptions { WriteIndented = true });
            File.WriteAllText(FileName, json);
        }
    }
}
