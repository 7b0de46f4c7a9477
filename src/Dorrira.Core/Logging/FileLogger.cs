/*
 * Appends log entries as text lines to one file under the roaming application data folder,
 * renaming the file with a timestamp once it reaches the size limit; a lock serializes writes
 * within this instance, and every file error is swallowed so logging never throws.
 */
using Dorrira.Core.Interfaces;
using System;
using System.IO;

namespace Dorrira.Core.Logging;

public class FileLogger : ILogger
{
    private readonly string _logFile;
    private readonly int _maxSizeMB;
    private readonly object _lock = new();

    public FileLogger(string logFile = "dorrira.log", int maxSizeMB = 5)
    {
        _maxSizeMB = maxSizeMB;
        // Normiertes Logverzeichnis bestimmen (z. B. C:\Users\<User>\AppData\Roaming\Dorrira\logs)
        var baseLogDir = Path.Combine(
            System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData),
            "Dorrira",
            "logs");

        Directory.CreateDirectory(baseLogDir);

        // Falls logFile relativ angegeben wurde, in den normierten Pfad verlegen
        if (!Path.IsPathRooted(logFile))
        {
            // Only the file name of a relative path is kept, so "logs/app.log" becomes the Dorrira
            // logs folder plus "app.log"; rooted paths are used unchanged.
            logFile = Path.Combine(baseLogDir, Path.GetFileName(logFile));
        }

        _logFile = logFile;

        if (!File.Exists(_logFile))
            File.WriteAllText(_logFile, "");
    }

    public void Write(LogEntry entry)
    {
        try
        {
            lock (_lock)
            {
                // Rotation runs before the append, so after a rename AppendAllText starts a new
                // file.
                RotateIfNeeded();

                var line = entry.ToString();
                File.AppendAllText(_logFile, line + Environment.NewLine);
            }
        }
        catch
        {
            // bewusst leer – Logging darf nie crashen
        }
    }

    private void RotateIfNeeded()
    {
        try
        {
            if (!File.Exists(_logFile))
                return;

            // Integer division truncates to whole megabytes: with the default limit of 5, a
            // 5,242,880-byte file rotates, while one byte less gives 4 and does not.
            var sizeMB = new FileInfo(_logFile).Length / (1024 * 1024);

            if (sizeMB >= _maxSizeMB)
            {
                var newName = DateTime.Now.ToString("yyyyMMdd_HHmmss");
                File.Move(_logFile, Path.Combine(Path.GetDirectoryName(_logFile)!, $"dorrira_{newName}.log"));
            }
        }
        catch
        {
            // bewusst leer
        }
    }
}
