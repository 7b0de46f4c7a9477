/*
 * Output sink that LogService calls once per log entry.
 */
using Dorrira.Core.Logging;

namespace Dorrira.Core.Interfaces;

public interface ILogger
{
    void Write(LogEntry entry);
}
