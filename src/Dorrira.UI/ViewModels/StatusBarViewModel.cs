/*
 * Status bar texts that are computed from ICoreServices on every read. The constructor subscribes
 * to the auth, license and database events and raises the matching property change so bindings
 * refresh.
 */
using Dorrira.Core.Base;
using Dorrira.Core.Interfaces;

namespace Dorrira.UI.ViewModels;

public class StatusBarViewModel : ViewModelBase
{
    private readonly ICoreServices _core;

    public StatusBarViewModel(ICoreServices core)
    {
        _core = core;

        core.AuthService.CurrentUserChanged += () => OnPropertyChanged(nameof(CurrentUser));
        core.LicenseChanged += () => OnPropertyChanged(nameof(LicenseText));
        core.MasterDatabaseStatusChanged += () => OnPropertyChanged(nameof(DatabaseStatus));
        core.TenantDatabaseStatusChanged += () => OnPropertyChanged(nameof(DatabaseStatus));
    }

    public string AppVersion => $"Version {_core.AppVersion}";

    public string CurrentUser => _core.AuthService.CurrentUser?.Email ?? "Nicht angemeldet";

    public string LicenseText => $"Lizenz: {_core.License.Type}";

    /// <summary>
    /// Reports connected only when both the master and the tenant database are connected, and
    /// either status event re-evaluates it.
    /// </summary>
    public string DatabaseStatus =>
        _core.IsMasterDatabaseConnected && _core.IsTenantDatabaseConnected
            ? "Datenbank verbunden"
            : "Datenbank nicht verbunden";
}
