/*
 * One log record; ToString renders it as date, 24-hour time, level, category and message.
 */
using System;

namespace Dorrira.Core.Logging;

public class LogEntry
{
    public DateTime Timestamp { get; set; } = DateTime.Now;
    public LogLevel Level { get; set; } = LogLevel.Info;
    public string Category { get; set; } = string.Empty;
    public string Message { get; set; } = string.Empty;
    public string? Code { get; set; }
    public string? TraceId { get; set; }

    // Zeile für die Logdatei
    public override string ToString()
    {
        var line = $"{Timestamp:yyyy-MM-dd HH:mm:ss} [{Level}] [{Category}] {Message}";

        // The code suffix appears only when Code is non-empty, and it then prints TraceId even if
        // that is empty.
        if (!string.IsNullOrEmpty(Code))
            line += $" (Code: {Code}, TraceId: {TraceId})";

        return line;
    }
}
