namespace Dorrira.Core.Interfaces;

/// <summary>
/// Interface für JSON-basierte Datenspeicherung.
/// Implementierungen stellen sicher, dass JSON-Dateien gelesen/geschrieben werden
/// können – zentrale Abstraktion für alle JSON-Zugriffe in Dorrira.
/// </summary>
public interface IJsonStorageService
{
    /// <summary>
    /// Synchronous, and takes the path on each call, unlike IJsonConfigService.
    /// </summary>
    T Load<T>(string path);
    void Save<T>(string path, T data);
}
