namespace Dorrira.Core.Logging;

/// <summary>
/// Values rise with severity: Debug is 0 and Critical is 4.
/// </summary>
public enum LogLevel
{
    Debug,
    Info,
    Warning,
    Error,
    Critical
}
