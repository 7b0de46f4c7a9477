namespace Dorrira.Core.Interfaces;

public interface IJsonConfigService
{
    // Gibt es die Datei?
    bool Exists();

    Task SaveAsync<T>(T data);

    /// <summary>
    /// LoadAsync may return null. LoadOrCreateAsync needs a T with a parameterless constructor.
    /// </summary>
    Task<T?> LoadAsync<T>();

    /// <summary>
    /// Lädt die Datei – oder erzeugt sie neu mit leeren Standardwerten.
    /// </summary>
    Task<T> LoadOrCreateAsync<T>() where T : new();
}
