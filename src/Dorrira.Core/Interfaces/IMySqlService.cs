namespace Dorrira.Core.Interfaces;

/// <summary>
/// Stellt die Ausführung von MySQL-Statements bereit.
/// </summary>
public interface IMySqlService
{
    /// <summary>
    /// Führt ein SQL-Statement aus. Unterstützt parametrisierte Abfragen
    /// und dient häufig zur Ausführung von DDL/DML wie CREATE TABLE oder INSERT.
    /// </summary>
    /// <param name="sql">Das auszuführende SQL-Statement.</param>
    /// <param name="parameters">
    /// Optional. Ein anonymes Objekt mit Parametern, die in das SQL-Statement
    /// eingebettet werden sollen (z. B. new { Name = "!Me", Value = 0 }).
    /// </param>
    /// <returns>
    /// Die Anzahl der betroffenen Zeilen.
    /// </returns>
    Task<int> ExecuteAsync(string sql, object? parameters = null);
}
