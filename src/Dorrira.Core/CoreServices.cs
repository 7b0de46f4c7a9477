/*
 * Holds the shared application state and builds the core services, which reach it again through
 * this instance. Two MySQL connectors exist side by side: MySql returns the master one until
 * UseTenantDatabase flips a flag. InitializeAfterLogin flips that flag after sign-in and then
 * starts a status check. Connection flags, the selected tenant, the license and dashboard actions
 * each raise their own event when changed. Settings are loaded and saved synchronously by blocking
 * on the JSON config service.
 */
using Dorrira.Core.Auth;
using Dorrira.Core.Interfaces;
using Dorrira.Core.Licensing;
using Dorrira.Core.Logging;
using Dorrira.Core.Models;
using Dorrira.Core.ModuleManagement;
using Dorrira.Core.Navigation;
using Dorrira.Core.Repositories;
using Dorrira.Core.Services;
using Dorrira.Core.Settings;
using Dorrira.Core.Versioning;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Dorrira.Core;

public class CoreServices : ICoreServices
{
    private bool _useTenantDatabase;
    private bool _isMasterDatabaseConnected;
    private bool _isTenantDatabaseConnected;

    public CoreServices(ILoggingService log, NavigationStore navigationStore, IJsonConfigService jsonConfig, ICryptoService crypto)
    {
        // The cast requires log to be a LogService; any other ILoggingService implementation
        // throws InvalidCastException here.
        LogService = (LogService)log;
        NavigationStore = navigationStore;
        JsonConfigService = jsonConfig;
        Crypto = crypto;

        // Order matters: both connectors exist before UserRepository, which reads MasterMySql on
        // each call, and UserRepository exists before AuthService, which takes it as a dependency.
        MasterMySql = new MySqlConnectorService(log);
        TenantMySql = new MySqlConnectorService(log);
        UserRepository = new UserRepository(this);
        AuthService = new AuthService(UserRepository, log);
        ProvisioningService = new ProvisioningService(this);
        SystemStatusService = new SystemStatusService(this);
    }

    // Die eine LogService-Instanz aus DI (Logs-Ansicht und Dashboard zeigen dieselben Einträge)
    public LogService LogService { get; }

    // SQL
    public IMySqlConnectorService MasterMySql { get; }
    public IMySqlConnectorService TenantMySql { get; }
    /// <summary>
    /// Returns the master connector until UseTenantDatabase is called, because _useTenantDatabase
    /// starts false.
    /// </summary>
    public IMySqlConnectorService MySql => _useTenantDatabase ? TenantMySql : MasterMySql;

    public void UseMasterDatabase() => _useTenantDatabase = false;
    public void UseTenantDatabase() => _useTenantDatabase = true;

    public SystemStatusService SystemStatusService { get; }

    // Settings
    public AppSettings AppSettings { get; private set; } = new();

    public void LoadAppSettings()
    {
        // Blocks until the file is read; a missing file yields fresh defaults that are also
        // written to disk.
        AppSettings = JsonConfigService.LoadOrCreateAsync<AppSettings>().GetAwaiter().GetResult();
    }

    public void SaveAppSettings()
    {
        JsonConfigService.SaveAsync(AppSettings).GetAwaiter().GetResult();
        LogService.LogInfo("Settings", "Einstellungen gespeichert.");
    }

    // Services
    public IAuthService AuthService { get; }
    public ICryptoService Crypto { get; }
    public IUserRepository UserRepository { get; }
    public IProvisioningService ProvisioningService { get; }
    public IJsonConfigService JsonConfigService { get; }

    // Connection-Status
    public event Action? MasterDatabaseStatusChanged;
    public event Action? TenantDatabaseStatusChanged;

    public bool IsMasterDatabaseConnected
    {
        get => _isMasterDatabaseConnected;
        set
        {
            // The event fires on every assignment, even when the value does not change.
            _isMasterDatabaseConnected = value;
            MasterDatabaseStatusChanged?.Invoke();
        }
    }

    public bool IsTenantDatabaseConnected
    {
        get => _isTenantDatabaseConnected;
        set
        {
            _isTenantDatabaseConnected = value;
            TenantDatabaseStatusChanged?.Invoke();
        }
    }

    // Tenant
    public TenantRecord SelectedTenant { get; set; } = new();
    public event Action? TenantChanged;
    public void RaiseTenantChanged() => TenantChanged?.Invoke();

    // Lizenz
    public LicenseModel License { get; private set; } = new() { Type = LicenseType.Free };
    public event Action? LicenseChanged;

    public void UpdateLicense(LicenseModel license)
    {
        License = license;
        LogService.LogInfo("Lizenz", $"Lizenz: {license.Type}");
        LicenseChanged?.Invoke();
    }

    public NavigationStore NavigationStore { get; }
    /// <summary>
    /// Starts as null, so it has to be assigned before anything reads it.
    /// </summary>
    public ModuleRegistry ModuleRegistry { get; set; } = null!;

    public void Initialize(string modulesPath)
    {
        LogService.LogInfo("Core", $"Dorrira {AppVersion} startet (Module: {modulesPath})");
    }

    public async Task InitializeAsync()
    {
        await SystemStatusService.CheckAsync();
    }

    public void InitializeAfterLogin()
    {
        UseTenantDatabase();
        LogService.LogInfo("Core", $"Angemeldet als {AuthService.CurrentUser?.Email}");
        // The status check is started but not awaited, so this method returns before CheckAsync
        // finishes.
        _ = InitializeAsync();
    }

    // Dashboard: letzte Aktionen
    public List<(string Module, string Action, DateTime Timestamp)> DashboardActions { get; } = new();
    public event Action<(string Module, string Action, DateTime Timestamp)>? DashboardActionRaised;

    public void RaiseDashboardAction(string module, string action)
    {
        // The timestamp is local time; the entry is appended before subscribers are notified, so
        // handlers already find it in DashboardActions.
        var entry = (module, action, DateTime.Now);
        DashboardActions.Add(entry);
        DashboardActionRaised?.Invoke(entry);
    }

    public string AppVersion => AppInfo.Version;
}
