/*
 * Structured error record with category, code, message and trace id; Timestamp defaults to local
 * time at creation.
 */
using System;

public class DorriraError
{
    public ErrorCategory Category { get; set; }
    public string Code { get; set; } = string.Empty;
    public string Message { get; set; } = string.Empty;
    public string TraceId { get; set; } = string.Empty;
    public DateTime Timestamp { get; set; } = DateTime.Now;
}
