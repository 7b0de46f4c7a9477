/*
 * Logging contract: entries live in an observable collection for binding, and messages are written
 * with or without a category, at a given level, or as a DorriraError.
 */
using Dorrira.Core.Logging;
using System.Collections.ObjectModel;

namespace Dorrira.Core.Interfaces;

public interface ILoggingService
{
    ObservableCollection<LogEntry> Entries { get; }

    void Log(string category, string message, LogLevel level = LogLevel.Info);
    void LogError(DorriraError error);

    void LogInfo(string message);
    void LogInfo(string category, string message);
    void LogWarning(string message);
    void LogWarning(string category, string message);
    void LogError(string message);
    void LogError(string category, string message);
}
