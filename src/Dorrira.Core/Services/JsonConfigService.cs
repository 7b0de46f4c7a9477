/*
 * Stores one settings object as JSON. LoadOrCreateAsync returns the saved object, or writes a
 * fresh default one so the file exists afterwards.
 */
using Dorrira.Core.Interfaces;
using System;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;

namespace Dorrira.Core.Services;

// Einstellungsdatei %AppData%\Dorrira\appsettings.json (dieselbe, die ServiceRegistration liest)
public class JsonConfigService : IJsonConfigService
{
    private readonly string _filePath = Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
        "Dorrira",
        "appsettings.json");

    public bool Exists() => File.Exists(_filePath);

    public async Task SaveAsync<T>(T data)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(_filePath)!);
        // Overwrites the whole file with compact JSON using the default serializer options.
        await File.WriteAllTextAsync(_filePath, JsonSerializer.Serialize(data)).ConfigureAwait(false);
    }

    public async Task<T?> LoadAsync<T>()
    {
        if (!Exists())
            return default;

        var json = await File.ReadAllTextAsync(_filePath).ConfigureAwait(false);
        // Malformed JSON throws JsonException; a file holding null yields null, which
        // LoadOrCreateAsync replaces with new defaults.
        return JsonSerializer.Deserialize<T>(json);
    }

    public async Task<T> LoadOrCreateAsync<T>() where T : new()
    {
        var data = await LoadAsync<T>().ConfigureAwait(false);
        if (data != null)
            return data;

        data = new T();
        await SaveAsync(data).ConfigureAwait(false);
        return data;
    }
}
