/*
 * Sets up a tenant on first start, in the order StartupFlowService calls it: create the database,
 * create its books table, add an admin account, store the licensed modules, set is_provisioned.
 * Every statement runs over the master connector, and tenant objects are addressed by
 * database-qualified names. Each step can run again without harm: CREATE uses IF NOT EXISTS, an
 * existing admin is skipped, and the UPDATEs overwrite.
 */
using Dorrira.Core.Auth;
using Dorrira.Core.Interfaces;
using Dorrira.Core.Licensing;
using Dorrira.Core.Models;
using Dorrira.Core.Security;
using System;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;

namespace Dorrira.Core.Services;

// Richtet die Datenbank eines Tenants beim ersten Start ein
public class ProvisioningService : IProvisioningService
{
    /// <summary>
    /// Candidate module keys; ApplyModulesAsync keeps the ones the tenant's license allows.
    /// </summary>
    private static readonly string[] ModuleKeys = { "Books", "Users", "Visions" };

    private IMySqlConnectorService Db => _core.MasterMySql;
    private readonly CoreServices _core;

    public ProvisioningService(CoreServices core)
    {
        _core = core;
    }

    public async Task CreateTenantDatabaseAsync(TenantRecord tenant)
    {
        // DbName is spliced into the text inside backticks, since a database name cannot be passed
        // as a query parameter.
        await Db.ExecuteAsync($"CREATE DATABASE IF NOT EXISTS `{tenant.DbName}`");
        _core.LogService.LogInfo("Provisioning", $"Datenbank bereit: {tenant.DbName}");
    }

    public async Task CreateTablesAsync(TenantRecord tenant)
    {
        // Columns are BookEntity's properties in snake_case, so Dapper maps them through
        // underscore matching.
        await Db.ExecuteAsync($@"
            CREATE TABLE IF NOT EXISTS `{tenant.DbName}`.books (
                id CHAR(36) NOT NULL PRIMARY KEY,
                title VARCHAR(255) NOT NULL DEFAULT '',
                subtitle VARCHAR(255) NOT NULL DEFAULT '',
                volume INT NOT NULL DEFAULT 0,
                author VARCHAR(255) NOT NULL DEFAULT '',
                isbn VARCHAR(20) NOT NULL DEFAULT '',
                year INT NOT NULL DEFAULT 0,
                category VARCHAR(255) NOT NULL DEFAULT '',
                is_borrowed TINYINT(1) NOT NULL DEFAULT 0,
                borrowed_by VARCHAR(255) NULL,
                borrowed_at DATETIME NULL,
                cover_url VARCHAR(500) NULL,
                room VARCHAR(100) NOT NULL DEFAULT '',
                shelf VARCHAR(100) NOT NULL DEFAULT '',
                compartment VARCHAR(100) NOT NULL DEFAULT '',
                created_at DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
                updated_at DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
            )");
        _core.LogService.LogInfo("Provisioning", $"Tabellen angelegt: {tenant.DbName}");
    }

    public async Task CreateAdminUserAsync(TenantRecord tenant, string adminPassword)
    {
        // An existing admin account is left untouched, including its password.
        if (await _core.UserRepository.GetByEmailAsync("admin") != null)
            return;

        await _core.UserRepository.AddAsync(new MasterUser
        {
            Email = "admin",
            PasswordHash = PasswordHasher.Hash(adminPassword),
            Role = Role.Admin,
            IsActive = true
        });
        _core.LogService.LogInfo("Provisioning", $"Admin-Benutzer angelegt für {tenant.Name}");
    }

    public async Task ApplyModulesAsync(TenantRecord tenant)
    {
        // Enum.Parse throws when LicenseType names no LicenseType member; "Free" selects the Free
        // definition.
        var definition = LicenseMatrix.Definitions[Enum.Parse<LicenseType>(tenant.LicenseType)];
        // Yields a JSON array such as ["Books","Users"] when the license allows those two keys;
        // the same text is copied onto the in-memory record.
        var modules = JsonSerializer.Serialize(ModuleKeys.Where(definition.IsModuleAllowed));

        await Db.ExecuteAsync("UPDATE tenants SET enabled_modules = @modules WHERE id = @Id",
            new { modules, tenant.Id });
        tenant.EnabledModules = modules;
        _core.LogService.LogInfo("Provisioning", $"Module freigeschaltet: {modules}");
    }

    public async Task MarkProvisionedAsync(TenantRecord tenant)
    {
        await Db.ExecuteAsync("UPDATE tenants SET is_provisioned = 1, provisioned_at = NOW() WHERE id = @Id",
            new { tenant.Id });
        // Only the flag is copied to the in-memory record; ProvisionedAt stays as read, since the
        // row uses the server's NOW().
        tenant.IsProvisioned = true;
        _core.LogService.LogInfo("Provisioning", $"Tenant eingerichtet: {tenant.Name}");
    }
}
