/*
 * MySQL access contract: configure from DatabaseSettings, test or open connections, and run SQL
 * with an optional parameter object, returning rows, one nullable row or an affected-row count.
 */
using MySqlConnector;
using Dorrira.Core.Settings;

namespace Dorrira.Core.Interfaces;

public interface IMySqlConnectorService
{
    void Configure(DatabaseSettings db);
    Task<bool> TestConnectionAsync();
    Task<MySqlConnection> CreateOpenConnectionAsync();

    Task<List<T>> QueryAsync<T>(string sql, object? parameters = null);
    Task<T?> QuerySingleAsync<T>(string sql, object? parameters = null);

    Task<int> ExecuteAsync(string sql, object? parameters = null);
}
