/*
 * Tenant setup steps, each taking the TenantRecord: create database, tables and admin user, apply
 * modules, mark provisioned; the interface does not enforce their order.
 */
using Dorrira.Core.Models;
using Dorrira.Core.Settings;

namespace Dorrira.Core.Interfaces;

public interface IProvisioningService
{
    Task CreateTenantDatabaseAsync(TenantRecord tenant);
    Task CreateTablesAsync(TenantRecord tenant);
    Task CreateAdminUserAsync(TenantRecord tenant, string adminPassword);
    Task ApplyModulesAsync(TenantRecord tenant);

    // Datenbank-Status auf "provisioned" setzen
    Task MarkProvisionedAsync(TenantRecord tenant);
}
