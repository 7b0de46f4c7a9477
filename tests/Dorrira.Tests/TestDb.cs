/*
 * Test helpers that build database settings from environment variables and create cores at three
 * stages: plain, with a fresh tenant database selected, and fully started. Each fresh database
 * gets a random name, and test parallelization is disabled for the whole assembly, so tests never
 * run concurrently against the shared server.
 */
using Dorrira.Core;
using Dorrira.Core.Logging;
using Dorrira.Core.Navigation;
using Dorrira.Core.Services;
using Dorrira.Core.Settings;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Dorrira.Tests;

// Test-Datenbankserver aus tests/run.sh; jede Anfrage bekommt eine frische Datenbank.
public static class TestDb
{
    /// <summary>
    /// Each variable falls back to a local default when unset. An empty database name gives
    /// server-level settings, as used for CREATE DATABASE.
    /// </summary>
    public static DatabaseSettings Settings(string database = "") => new()
    {
        Host = Environment.GetEnvironmentVariable("DORRIRA_TEST_DB_HOST") ?? "127.0.0.1",
        Port = int.Parse(Environment.GetEnvironmentVariable("DORRIRA_TEST_DB_PORT") ?? "3306"),
        User = Environment.GetEnvironmentVariable("DORRIRA_TEST_DB_USER") ?? "dorrira",
        Password = Environment.GetEnvironmentVariable("DORRIRA_TEST_DB_PASSWORD") ?? "",
        Database = database
    };

    public static async Task<DatabaseSettings> CreateFreshAsync()
    {
        // The first 12 hex digits of a GUID, e.g. dorrira_3f2a9c01b7e4, keep the name unique for
        // each call.
        var name = "dorrira_" + Guid.NewGuid().ToString("N")[..12];
        var server = new MySqlConnectorService(new LogService());
        server.Configure(Settings());
        await server.ExecuteAsync($"CREATE DATABASE `{name}`");
        return Settings(name);
    }

    public static CoreServices PlainCore() =>
        new(new LogService(), new NavigationStore(), new JsonConfigService(), new CryptoService());

    // CoreServices wie App sie baut, mit einer frischen Datenbank als gewähltem Tenant
    public static async Task<CoreServices> NewCoreAsync()
    {
        var core = PlainCore();
        var db = await CreateFreshAsync();
        // The tenant is named after its database.
        core.AppSettings.Tenants.Add(new TenantModel { Name = db.Database, DatabaseSettings = db });
        core.AppSettings.SelectedTenant = db.Database;
        return core;
    }

    // Gestartet wie in App: Startup-Flow, dann Tenant-Verbindung
    public static async Task<CoreServices> StartedCoreAsync()
    {
        var core = await NewCoreAsync();
        var result = await new StartupFlowService(core, core.LogService).RunAsync();
        Assert.True(result.Success, result.ErrorMessage);
        // The tenant connection is configured only after the startup flow, from the first tenant's
        // settings.
        core.TenantMySql.Configure(core.AppSettings.Tenants[0].DatabaseSettings);
        return core;
    }
}
