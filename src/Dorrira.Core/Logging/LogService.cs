/*
 * Central log hub: each entry is appended to the in-memory Entries collection, announced via
 * EntryAdded, then passed to every registered ILogger, with sink failures ignored so one failing
 * sink does not stop the others. The category-and-message overloads build an entry stamped with
 * local time and afterwards raise OnLogMessage; LogError(DorriraError) copies the error's fields
 * and does not raise OnLogMessage.
 */
using Dorrira.Core.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Dorrira.Core.Logging;

public class LogService : ILoggingService
{
    public ObservableCollection<LogEntry> Entries { get; } = new();

    public event Action<LogEntry>? EntryAdded;

    private readonly List<ILogger> _loggers = new();

    public void RegisterLogger(ILogger logger)
    {
        _loggers.Add(logger);
    }

    public void Log(LogEntry entry)
    {
        // Entries keeps every entry for bound views, and EntryAdded fires before any sink writes.
        Entries.Add(entry);
        EntryAdded?.Invoke(entry);

        foreach (var l in _loggers)
        {
            try
            {
                l.Write(entry);
            }
            catch
            {
                // bewusst leer
            }
        }
    }

    // -------------------------
    // DORRIRA ERROR LOGGING
    // -------------------------
    public void LogError(DorriraError error)
    {
        Log(new LogEntry
        {
            Level = LogLevel.Error,
            Message = error.Message,
            Code = error.Code,
            Category = error.Category.ToString(),
            TraceId = error.TraceId,
            Timestamp = error.Timestamp
        });
    }

    public event Action<string, string>? OnLogMessage;

    public void Log(string category, string message, LogLevel level = LogLevel.Info)
    {
        var entry = new LogEntry
        {
            Category = category,
            Message = message,
            Level = level,
            Timestamp = DateTime.Now
        };

        Log(entry);
        OnLogMessage?.Invoke(category, message);
    }

    /// <summary>
    /// The one-argument shorthands log under the "System" category.
    /// </summary>
    public void LogInfo(string message) => Log("System", message, LogLevel.Info);
    public void LogInfo(string category, string message) => Log(category, message, LogLevel.Info);

    public void LogWarning(string message) => Log("System", message, LogLevel.Warning);
    public void LogWarning(string category, string message) => Log(category, message, LogLevel.Warning);

    public void LogError(string message) => Log("System", message, LogLevel.Error);
    public void LogError(string category, string message) => Log(category, message, LogLevel.Error);
}
