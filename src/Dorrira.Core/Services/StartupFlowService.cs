/*
 * Takes the app from saved settings to a ready tenant. The tenant named in SelectedTenant supplies
 * the master connection. After a good test, the flow ensures the master tables, then finds or
 * inserts the tenant row. It then publishes the row on CoreServices and provisions it if that is
 * not yet done. Outcomes go out as a StartupResult passed through Log, and database errors after
 * the connection test are not caught here.
 */
using Dorrira.Core.Logging;
using Dorrira.Core.Models;
using System.Linq;
using System.Threading.Tasks;

namespace Dorrira.Core.Services;

// Start: Einstellungen → Master-Verbindung → Master-Tabellen → Tenant-Zeile → Provisionierung.
// Mehrfach aufrufbar: was schon da ist, bleibt unverändert.
public class StartupFlowService
{
    private readonly CoreServices _core;
    private readonly LogService _log;

    public StartupFlowService(CoreServices core, LogService log)
    {
        _core = core;
        _log = log;
    }

    public async Task<StartupResult> RunAsync()
    {
        var settings = _core.AppSettings;
        // Exact, case-sensitive name match; with no tenants or an unknown name, the flow asks for
        // setup instead of connecting.
        var tenant = settings.Tenants.FirstOrDefault(t => t.Name == settings.SelectedTenant);

        if (tenant == null)
            return StartupResult.RequireSetup().Log(_log);

        _core.MasterMySql.Configure(tenant.DatabaseSettings);
        // Assigning the flag raises MasterDatabaseStatusChanged whether or not the test succeeded.
        _core.IsMasterDatabaseConnected = await _core.MasterMySql.TestConnectionAsync();

        if (!_core.IsMasterDatabaseConnected)
            return StartupResult.Fail("DB_CONNECTION", "Keine Verbindung zur Datenbank möglich. Bitte Zugangsdaten prüfen.").Log(_log);

        // Both CREATE statements go in one command; IF NOT EXISTS keeps repeated starts from
        // altering existing tables.
        await _core.MasterMySql.ExecuteAsync(@"
            CREATE TABLE IF NOT EXISTS tenants (
                id INT AUTO_INCREMENT PRIMARY KEY,
                name VARCHAR(255) NOT NULL UNIQUE,
                db_name VARCHAR(255) NOT NULL,
                created_at DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
                is_active TINYINT(1) NOT NULL DEFAULT 1,
                license_type VARCHAR(50) NOT NULL DEFAULT 'Free',
                license_json JSON NULL,
                valid_until DATETIME NULL,
                is_provisioned TINYINT(1) NOT NULL DEFAULT 0,
                provisioned_at DATETIME NULL,
                enabled_modules JSON NULL
            );
            CREATE TABLE IF NOT EXISTS users (
                id INT AUTO_INCREMENT PRIMARY KEY,
                email VARCHAR(255) NOT NULL UNIQUE,
                password_hash VARCHAR(255) NOT NULL,
                role INT NOT NULL DEFAULT 0,
                is_active TINYINT(1) NOT NULL DEFAULT 1,
                created_at DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
            );");

        const string selectTenant = "SELECT * FROM tenants WHERE name = @Name LIMIT 1";
        var record = await _core.MasterMySql.QuerySingleAsync<TenantRecord>(selectTenant, new { tenant.Name });

        if (record == null)
        {
            // Neuer Tenant startet immer mit der Free-Lizenz
            await _core.MasterMySql.ExecuteAsync(@"
                INSERT INTO tenants (name, db_name, is_active, license_type, is_provisioned)
                VALUES (@Name, @DbName, 1, 'Free', 0)",
                new { tenant.Name, DbName = tenant.DatabaseSettings.Database });
            _log.LogInfo("StartupFlow", $"Tenant angelegt: {tenant.Name}");

            // Read back to get the generated id and the column defaults; name is UNIQUE, so the
            // row just inserted is the one found.
            record = (await _core.MasterMySql.QuerySingleAsync<TenantRecord>(selectTenant, new { tenant.Name }))!;
        }

        _core.SelectedTenant = record;
        // Subscribers hear of the tenant before provisioning, so they may still see IsProvisioned
        // false.
        _core.RaiseTenantChanged();

        if (!record.IsProvisioned)
        {
            var provisioning = _core.ProvisioningService;
            await provisioning.CreateTenantDatabaseAsync(record);
            await provisioning.CreateTablesAsync(record);
            await provisioning.CreateAdminUserAsync(record, tenant.DatabaseSettings.Password);
            await provisioning.ApplyModulesAsync(record);
            // Marking comes last, so a run that throws earlier leaves is_provisioned at 0 and the
            // next start repeats the steps.
            await provisioning.MarkProvisionedAsync(record);
        }

        return StartupResult.SuccessResult().Log(_log);
    }
}
