/*
 * Checks whether the tenant connector connects and whether its current database holds all required
 * tables. It then copies the connection result into CoreServices, which raises its tenant status
 * event.
 */
using System;
using System.Threading.Tasks;

namespace Dorrira.Core;

// Prüft Verbindung und Tabellen der Tenant-Datenbank (Dashboard, Statusleiste)
public class SystemStatusService
{
    private static readonly string[] RequiredTables = { "tenants", "users", "books" };

    private readonly CoreServices _core;

    public SystemStatusService(CoreServices core)
    {
        _core = core;
    }

    public bool IsDatabaseConnected { get; private set; }
    public bool IsDatabaseConsistent { get; private set; }
    public DateTime LastCheck { get; private set; }

    public async Task CheckAsync()
    {
        IsDatabaseConnected = await _core.TenantMySql.TestConnectionAsync();

        // The && skips the query when not connected. Dapper expands the array into an IN list; if
        // two of the three tables are found, the count is 2, not 3, so the result is false.
        IsDatabaseConsistent = IsDatabaseConnected && await _core.TenantMySql.QuerySingleAsync<long>(
            @"SELECT COUNT(*) FROM information_schema.tables
              WHERE table_schema = DATABASE() AND table_name IN @tables",
            new { tables = RequiredTables }) == RequiredTables.Length;

        LastCheck = DateTime.Now;
        _core.IsTenantDatabaseConnected = IsDatabaseConnected;
    }
}
