/*
 * Central service hub: it exposes master, tenant and current MySQL connectors with methods to
 * switch databases, settings load and save, auth, crypto, user and provisioning services,
 * connection and license state with change events, the selected tenant, navigation, the module
 * registry and initialization entry points.
 */
using Dorrira.Core.Licensing;
using Dorrira.Core.Models;
using Dorrira.Core.ModuleManagement;
using Dorrira.Core.Navigation;
using Dorrira.Core.Settings;
using System;
using System.Threading.Tasks;

namespace Dorrira.Core.Interfaces;

public interface ICoreServices
{
    // SQL
    IMySqlConnectorService MasterMySql { get; }
    IMySqlConnectorService TenantMySql { get; }
    IMySqlConnectorService MySql { get; }
    // Datenbank-Umschaltung
    void UseMasterDatabase();
    void UseTenantDatabase();

    SystemStatusService SystemStatusService { get; }


    // Settings
    AppSettings AppSettings { get; }
    void LoadAppSettings();
    void SaveAppSettings();

    // Services
    IAuthService AuthService { get; }
    ICryptoService Crypto { get; }
    IUserRepository UserRepository { get; }

    IProvisioningService ProvisioningService { get; }
    IJsonConfigService JsonConfigService { get; }

    // Connection-Status
    bool IsMasterDatabaseConnected { get; }
    bool IsTenantDatabaseConnected { get; }

    event Action MasterDatabaseStatusChanged;
    event Action TenantDatabaseStatusChanged;

    TenantRecord SelectedTenant { get; set; }
    event Action TenantChanged;
    /// <summary>
    /// Assigning SelectedTenant and raising TenantChanged are separate members, so the contract
    /// itself does not tie the event to the assignment.
    /// </summary>
    void RaiseTenantChanged();

    LicenseModel License { get; }
    event Action LicenseChanged;
    void UpdateLicense(LicenseModel license);

    NavigationStore NavigationStore { get; }
    ModuleRegistry ModuleRegistry { get; set; }

    void Initialize(string modulesPath);
    Task InitializeAsync();
    void InitializeAfterLogin();

    void RaiseDashboardAction(string module, string action);

    string AppVersion { get; }
}
