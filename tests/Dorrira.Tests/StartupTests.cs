/*
 * Tests startup and the core services: the startup flow with no settings, with a fresh database
 * and with a wrong password, plus license changes, login, the status check, settings persistence,
 * dashboard actions, module loading and the license limits. Most tests build their core through
 * TestDb, either as PlainCore without a database or through NewCoreAsync or StartedCoreAsync with
 * a fresh one. The assertions then read the master database, the log entries or core state.
 */
using Dorrira.Core;
using Dorrira.Core.Auth;
using Dorrira.Core.Interfaces;
using Dorrira.Core.Licensing;
using Dorrira.Core.Logging;
using Dorrira.Core.Models;
using Dorrira.Core.ModuleManagement;
using Dorrira.Core.Navigation;
using Dorrira.Core.Security;
using Dorrira.Core.Services;
using Dorrira.Core.Settings;
using Microsoft.Extensions.DependencyInjection;

namespace Dorrira.Tests;

public class StartupTests
{
    [Fact]
    public async Task FirstStartWithoutSettingsRequiresSetup()
    {
        // A PlainCore gets no tenant added, so the flow must report SETUP_REQUIRED.
        var core = TestDb.PlainCore();

        var result = await new StartupFlowService(core, core.LogService).RunAsync();

        Assert.False(result.Success);
        Assert.Equal("SETUP_REQUIRED", result.ErrorCode);
    }

    [Fact]
    public async Task StartupProvisionsTheDatabaseOnceAndStaysIdempotent()
    {
        var core = await TestDb.NewCoreAsync();
        var flow = new StartupFlowService(core, core.LogService);

        // The first run provisions the database, and the checks below read the tenant row it wrote
        // to the master database.
        Assert.True((await flow.RunAsync()).Success);

        var tenant = (await core.MasterMySql.QuerySingleAsync<TenantRecord>("SELECT * FROM tenants"))!;
        Assert.Equal(core.AppSettings.SelectedTenant, tenant.Name);
        Assert.Equal("Free", tenant.LicenseType);
        Assert.True(tenant.IsActive);
        Assert.True(tenant.IsProvisioned);
        Assert.NotNull(tenant.ProvisionedAt);
        // The free tenant's enabled modules are stored as JSON array text holding only Books.
        Assert.Equal("[\"Books\"]", tenant.EnabledModules);
        Assert.Equal(tenant.Id, core.SelectedTenant.Id);
        // The books table exists and starts empty.
        Assert.Equal(0, await core.MasterMySql.QuerySingleAsync<long>("SELECT COUNT(*) FROM books"));

        var admin = (await core.UserRepository.GetByEmailAsync("admin"))!;
        Assert.Equal(Role.Admin, admin.Role);
        // The admin account's password is the database password from the test settings.
        Assert.True(PasswordHasher.Verify(TestDb.Settings().Password, admin.PasswordHash));

        // A second run must not add a tenant or a user, nor rewrite ProvisionedAt.
        Assert.True((await flow.RunAsync()).Success);
        Assert.Equal(1, await core.MasterMySql.QuerySingleAsync<long>("SELECT COUNT(*) FROM tenants"));
        Assert.Single(await core.UserRepository.GetAllAsync());
        Assert.Equal(tenant.ProvisionedAt, (await core.MasterMySql.QuerySingleAsync<TenantRecord>("SELECT * FROM tenants"))!.ProvisionedAt);
    }

    [Fact]
    public async Task WrongDatabasePasswordFailsWithLoggedMessage()
    {
        var core = await TestDb.NewCoreAsync();
        // Only the stored tenant password is changed. The error must mention the connection and
        // also appear in a StartupFlow error entry.
        core.AppSettings.Tenants[0].DatabaseSettings.Password = "falsch";

        var result = await new StartupFlowService(core, core.LogService).RunAsync();

        Assert.False(result.Success);
        Assert.Contains("Verbindung", result.ErrorMessage);
        Assert.False(core.IsMasterDatabaseConnected);
        Assert.Contains(core.LogService.Entries, e => e.Category == "StartupFlow" && e.Level == LogLevel.Error && e.Message.Contains(result.ErrorMessage));
    }

    [Fact]
    public void UpdateLicenseReplacesTheLicenseAndRaisesTheEvent()
    {
        var core = TestDb.PlainCore();
        Assert.Equal(LicenseType.Free, core.License.Type);
        var raised = false;
        core.LicenseChanged += () => raised = true;

        // Switching to Pro must raise LicenseChanged and enable ModuleVisions in the new license.
        core.UpdateLicense(new LicenseModel { Type = LicenseType.Pro });

        Assert.True(raised);
        Assert.True(core.License.ModuleVisions);
    }

    [Fact]
    public async Task LoginChecksEmailActiveFlagAndPassword()
    {
        var core = await TestDb.StartedCoreAsync();
        var password = TestDb.Settings().Password;
        var auth = core.AuthService;
        var changes = 0;
        // Counts CurrentUserChanged. Failed logins must not raise it, so one successful login plus
        // the logout give 2.
        auth.CurrentUserChanged += () => changes++;

        // An unknown email and a wrong password are reported with different messages.
        Assert.Equal("Benutzer nicht gefunden.", (await auth.LoginAsync("niemand", password)).Error);
        Assert.Equal("Falsches Passwort.", (await auth.LoginAsync("admin", "falsch")).Error);
        Assert.Null(auth.CurrentUser);

        var result = await auth.LoginAsync("admin", password);
        Assert.True(result.IsSuccess);
        Assert.Equal("admin", auth.CurrentUser!.Email);

        auth.Logout();
        Assert.False(auth.IsAuthenticated);
        Assert.Equal(2, changes);

        // A deactivated user is refused even with the right password.
        await core.UserRepository.AddAsync(new MasterUser { Email = "inaktiv", PasswordHash = PasswordHasher.Hash("pw"), IsActive = false });
        Assert.Equal("Benutzer ist deaktiviert.", (await auth.LoginAsync("inaktiv", "pw")).Error);
    }

    [Fact]
    public async Task StatusCheckSeesConnectionAndMissingTables()
    {
        var core = await TestDb.StartedCoreAsync();
        await core.SystemStatusService.CheckAsync();
        Assert.True(core.SystemStatusService.IsDatabaseConnected);
        Assert.True(core.SystemStatusService.IsDatabaseConsistent);
        Assert.True(core.IsTenantDatabaseConnected);

        // Dropping the books table keeps the connection up but must turn the consistency flag off.
        await core.TenantMySql.ExecuteAsync("DROP TABLE books");
        await core.SystemStatusService.CheckAsync();
        Assert.True(core.SystemStatusService.IsDatabaseConnected);
        Assert.False(core.SystemStatusService.IsDatabaseConsistent);
        // LastCheck must fall within the last minute.
        Assert.True(core.SystemStatusService.LastCheck > DateTime.Now.AddMinutes(-1));
    }

    [Fact]
    public void SavedAppSettingsLoadAgain()
    {
        var core = TestDb.PlainCore();
        core.AppSettings.Tenants.Add(new TenantModel { Name = "bib", DatabaseSettings = new DatabaseSettings { Host = "db", Database = "bib" } });
        core.AppSettings.SelectedTenant = "bib";
        // A second, separate core must read back the tenant and the selection saved by the first.
        core.SaveAppSettings();

        var again = TestDb.PlainCore();
        again.LoadAppSettings();

        Assert.Equal("bib", again.AppSettings.SelectedTenant);
        Assert.Equal("db", Assert.Single(again.AppSettings.Tenants).DatabaseSettings.Host);
    }

    [Fact]
    public void DashboardActionIsKeptAndRaised()
    {
        var core = TestDb.PlainCore();
        (string Module, string Action, DateTime Timestamp)? raised = null;
        core.DashboardActionRaised += a => raised = a;

        core.RaiseDashboardAction("Bücher", "Buch hinzugefügt");

        var kept = Assert.Single(core.DashboardActions);
        Assert.Equal(("Bücher", "Buch hinzugefügt"), (kept.Module, kept.Action));
        // The event argument must equal the stored tuple, timestamp included.
        Assert.Equal(kept, raised);
    }

    private static ModuleRegistry NewRegistry(string path, out ModuleLoader loader)
    {
        var core = TestDb.PlainCore();
        // The registry and the loader get an empty service provider and a core without a database.
        var provider = new ServiceCollection().BuildServiceProvider();
        var registry = new ModuleRegistry(path, core, provider);
        loader = new ModuleLoader(path, registry, provider);
        return registry;
    }

    // Jedes IModule nennt UserControl; solche Typen laden ohne WPF (Linux) nicht,
    // daher hier nur: kein Ordner und ein Ordner ohne Module registrieren nichts,
    // eine DLL, die sich nicht laden lässt, bricht das Laden nicht ab.
    [Fact]
    public void ModuleLoaderRegistersNothingWithoutModules()
    {
        var folder = Path.Combine(Path.GetTempPath(), $"dorrira-modules-{Guid.NewGuid():N}");
        var registry = NewRegistry(folder, out var loader);
        // On the first load the folder does not exist yet.
        loader.LoadModules();
        Assert.Empty(registry.Modules);

        Directory.CreateDirectory(folder);
        // A real assembly that contains no modules and a file that is no assembly at all; neither
        // may register anything or stop the load.
        File.Copy(Path.Combine(AppContext.BaseDirectory, "Dapper.dll"), Path.Combine(folder, "Dapper.dll"));
        File.WriteAllText(Path.Combine(folder, "Defekt.dll"), "keine Assembly");
        loader.LoadModules();
        Assert.Empty(registry.Modules);
    }

    [Fact]
    public void FreeLicenseAllowsBooksUpToTwentyButNotUsers()
    {
        var free = new Tenant { LicenseType = LicenseType.Free };

        // Free allows the books module but not users, and IsWithinLimit is true for 19 and false
        // for 20, in line with the 20-book limit in BooksTests.
        Assert.True(LicenseChecker.HasModule(free, d => d.ModuleBooks));
        Assert.False(LicenseChecker.HasModule(free, d => d.ModuleUsers));
        Assert.True(LicenseChecker.IsWithinLimit(free, d => d.MaxBooks, 19));
        Assert.False(LicenseChecker.IsWithinLimit(free, d => d.MaxBooks, 20));
        Assert.False(LicenseMatrix.Definitions[LicenseType.Free].IsModuleAllowed("Visions"));
    }
}
