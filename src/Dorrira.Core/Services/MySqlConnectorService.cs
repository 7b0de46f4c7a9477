/*
 * Thin Dapper layer over MySqlConnector. Configure builds the connection string, and it must run
 * before any other method. Each query or command then opens its own connection, makes one call and
 * disposes it, so no connection or transaction spans two calls.
 */
using Dapper;
using Dorrira.Core.Interfaces;
using Dorrira.Core.Settings;
using MySqlConnector;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Dorrira.Core.Services;

public class MySqlConnectorService : IMySqlConnectorService, IMySqlService
{
    private readonly ILoggingService _log;
    private string _connectionString = string.Empty;

    static MySqlConnectorService()
    {
        // snake_case-Spalten (is_borrowed) → PascalCase-Properties (IsBorrowed)
        DefaultTypeMap.MatchNamesWithUnderscores = true;
    }

    public MySqlConnectorService(ILoggingService log)
    {
        _log = log;
    }

    public void Configure(DatabaseSettings db)
    {
        _connectionString = new MySqlConnectionStringBuilder
        {
            Server = db.Host,
            Port = (uint)db.Port,
            Database = db.Database,
            UserID = db.User,
            Password = db.Password
        }.ConnectionString;
    }

    public async Task<bool> TestConnectionAsync()
    {
        try
        {
            // Opening and disposing a connection is the whole test; any exception is logged and
            // reported as false.
            await using var connection = await CreateOpenConnectionAsync();
            return true;
        }
        catch (Exception ex)
        {
            _log.LogError("Datenbank", "Verbindung fehlgeschlagen: " + ex.Message);
            return false;
        }
    }

    /// <summary>
    /// The caller owns the returned open connection and must dispose it.
    /// </summary>
    public async Task<MySqlConnection> CreateOpenConnectionAsync()
    {
        var connection = new MySqlConnection(_connectionString);
        await connection.OpenAsync();
        return connection;
    }

    public async Task<List<T>> QueryAsync<T>(string sql, object? parameters = null)
    {
        await using var connection = await CreateOpenConnectionAsync();
        return (await connection.QueryAsync<T>(sql, parameters)).ToList();
    }

    public async Task<T?> QuerySingleAsync<T>(string sql, object? parameters = null)
    {
        await using var connection = await CreateOpenConnectionAsync();
        // Returns the first row, or default when there is none; further rows are ignored, which is
        // why callers add LIMIT 1.
        return await connection.QueryFirstOrDefaultAsync<T>(sql, parameters);
    }

    public async Task<int> ExecuteAsync(string sql, object? parameters = null)
    {
        await using var connection = await CreateOpenConnectionAsync();
        return await connection.ExecuteAsync(sql, parameters);
    }
}
