/*
 * Starts the WPF application: it applies pending updates, builds the dependency-injection
 * container, applies the saved theme, and then runs the startup sequence on a background task
 * behind a splash screen. That sequence initializes the master database, falling back to a setup
 * dialog if that fails, then configures the selected tenant database, loads the tenant's license
 * and loads the modules. Work on windows is sent back to the UI thread through the Dispatcher.
 * After a successful login, the modules the user's role allows are registered and the shell window
 * opens. Logging out resets the registry and navigation and shows the login again.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text.Json;
using System.Threading.Tasks;
using System.Windows;
using Microsoft.Extensions.DependencyInjection;
using Dorrira.Core;
using Dorrira.Core.Auth;
using Dorrira.Core.Interfaces;
using Dorrira.Core.Licensing;
using Dorrira.Core.Models;
using Dorrira.Core.ModuleManagement;
using Dorrira.Core.Navigation;
using Dorrira.Core.Services;
using Dorrira.Core.Settings;
using Dorrira.Modules.Books;
using Dorrira.Modules.Visions;
using Dorrira.UI.Modules.Dashboard;
using Dorrira.UI.Modules.Logs;
using Dorrira.UI.Modules.Settings;
using Dorrira.UI.Modules.Users;
using Dorrira.UI.Services;
using Dorrira.UI.Startup;
using Dorrira.UI.ViewModels;
using Dorrira.UI.Views;
using Dorrira.Views;

namespace Dorrira.UI;

public partial class App : Application
{
    // ───────────────────────── STATE ─────────────────────────
    StartupResult masterResult;
    StartupResult tenantResult;

    private IServiceProvider _provider;
    private CoreServices _core;
    private readonly AppSettings _appSettings;

    // ───────────────────────── GLOBAL SERVICES ─────────────────────────

    public static ModuleLoader ModuleLoader { get; private set; }
    public static ModuleRegistry ModuleRegistry { get; private set; }
    public static string ModulesPath { get; private set; }
    public static Assembly[] LoadedAssemblies { get; private set; }

    // ───────────────────────── STARTUP ─────────────────────────

    protected override async void OnStartup(StartupEventArgs e)
    {
        base.OnStartup(e);
        // The update check is awaited before the container is built, so none of the services below
        // exist yet while updates are applied.
        await UpdateService.CheckAndApplyUpdatesAsync();
        // Explicit shutdown keeps the process alive while the splash, setup dialog and login
        // windows open and close; the app only ends through an explicit Shutdown call.
        Current.ShutdownMode = ShutdownMode.OnExplicitShutdown;
        ModulesPath = Path.Combine(AppContext.BaseDirectory, "Modules");

        var services = new ServiceCollection();

        // ───── CORE + CENTRALIZED REGISTRATION ─────
        ServiceRegistration.Register(services);

        // ───── CORE SERVICES ─────
        services.AddSingleton<ICryptoService, CryptoService>();
        services.AddSingleton<NavigationStore>();
        services.AddSingleton<CoreServices>();
        // Forwards the interface to the concrete singleton, so ICoreServices and CoreServices
        // resolve to one shared instance.
        services.AddSingleton<ICoreServices>(sp => sp.GetRequiredService<CoreServices>());

        // ───── MODULE SYSTEM ─────
        services.AddSingleton(sp =>
            new ModuleRegistry(ModulesPath,
                sp.GetRequiredService<ICoreServices>(),
                sp));

        // These factories read the static ModulesPath when they run, which is why it is assigned
        // before the provider is built.
        services.AddSingleton(sp =>
            new ModuleLoader(ModulesPath,
                sp.GetRequiredService<ModuleRegistry>(),
                sp));

        // ───── VIEWMODELS / VIEWS ─────
        services.AddSingleton<StatusBarViewModel>();
        services.AddSingleton<ShellViewModel>();

        services.AddTransient<LoginViewModel>();
        services.AddTransient<LoginView>();

        // Several IModule registrations accumulate; GetServices<IModule> in
        // LoadModulesForCurrentUser returns all six, in this order.
        services.AddSingleton<IModule, DashboardModule>();
        services.AddSingleton<IModule, SettingsModule>();
        services.AddSingleton<IModule, LogsModule>();
        services.AddSingleton<IModule, UsersModule>();
        services.AddSingleton<IModule, BooksModule>();
        services.AddSingleton<IModule, VisionModule>();

        services.AddTransient<DashboardViewModel>();
        services.AddTransient<DashboardView>();
        services.AddTransient<SettingsViewModel>();

        // ───── BUILD PROVIDER ─────
        _provider = services.BuildServiceProvider();

        ModuleRegistry = _provider.GetRequiredService<ModuleRegistry>();
        ModuleLoader = _provider.GetRequiredService<ModuleLoader>();
        _core = _provider.GetRequiredService<CoreServices>();
        // The registry is resolved separately and handed to CoreServices after the provider is
        // built.
        _core.ModuleRegistry = ModuleRegistry;
        _core.LoadAppSettings();
        // The theme is Dark only when the stored value is exactly "Dark"; any other value,
        // including an empty one, gives Light.
        _provider.GetRequiredService<ThemeService>().SetTheme(
            _provider.GetRequiredService<UISettingsService>().Settings.Theme == "Dark" ? ThemeType.Dark : ThemeType.Light);

        var splashVm = new SplashScreenViewModel();
        var splash = new Views.SplashScreen { DataContext = splashVm };
        splash.Show();
        // The startup sequence runs off the UI thread, so it does not block the splash window. The
        // returned task is discarded, and failures surface only through the catch block below.
        _ = Task.Run(async () =>
        {
            try
            {
                splashVm.UpdateStatus("Initialisiere Dienste...", 25);
                await Task.Delay(200);
                _core.Initialize(ModulesPath);
                splashVm.UpdateStatus("Starte Master-Initialisierung...", 25);
                await Task.Delay(200);

                var flow = new StartupFlowService(_core, _core.LogService);

                var master = await flow.RunAsync();

                // Falls Datenbank noch nicht existiert →
                if (!master.Success)
                {
                    var cancelled = false;
                    // The dialog must be created and shown on the UI thread, so the background
                    // task waits here until it closes.
                    await Dispatcher.InvokeAsync(() =>
                    {

                        var dialog = new SetupDialog();
                        if (dialog.ShowDialog() != true)
                        {
                            // The flag is set because the return only leaves this lambda; the
                            // background task checks it afterwards and stops.
                            cancelled = true;
                            Application.Current.Shutdown();
                            return;
                        }

                        var result = dialog.Result;

                        // The tenant list is replaced with one tenant, named after the entered
                        // database name, and that tenant is selected, so the tenant lookup below
                        // finds it.
                        _core.AppSettings.Tenants.Clear();
                        _core.AppSettings.Tenants.Add(new TenantModel
                        {
                            Name = result.Database,
                            DatabaseSettings = new DatabaseSettings
                            {
                                Host = result.Host,
                                Port = result.Port,
                                User = result.User,
                                Password = result.Password,
                                Database = result.Database
                            }
                        });

                        _core.AppSettings.SelectedTenant = result.Database;

                        _core.SaveAppSettings();

                    });
                    if (cancelled)
                        return;

                    // A new flow instance retries master initialization with the settings just
                    // saved; a second failure leaves the error on the splash and stops startup.
                    flow = new StartupFlowService(_core, _core.LogService);

                    master = await flow.RunAsync();

                    if (!master.Success)
                    {
                        // Errors are shown by setting ErrorMessage and returning, so the splash
                        // stays open and the login never appears.
                        splashVm.ErrorMessage = master.ErrorMessage;
                        return;
                    }
                }

                // ───── TENANT ─────
                splashVm.UpdateStatus("Konfiguriere Tenant-Datenbank...", 25);
                await Task.Delay(200);

                // Tenant names are matched by exact string equality. If no tenant has the selected
                // name, the result is null and startup stops with an error.
                var tenant = _core.AppSettings.Tenants
                    .FirstOrDefault(t => t.Name == _core.AppSettings.SelectedTenant);

                if (tenant == null)
                {
                    splashVm.ErrorMessage = "Tenant nicht in AppSettings gefunden.";
                    return;
                }

                // The tenant connection gets a new settings object copied field by field from the
                // stored tenant.
                _core.TenantMySql.Configure(new DatabaseSettings()
                {
                    Host = tenant.DatabaseSettings.Host,
                    Port = tenant.DatabaseSettings.Port,
                    Database = tenant.DatabaseSettings.Database,
                    User = tenant.DatabaseSettings.User,
                    Password = tenant.DatabaseSettings.Password
                });
                splashVm.UpdateStatus("Starte Tenant-Initialisierung...", 25);
                await Task.Delay(200);

                var tenantFlow = new StartupFlowService(_core, _core.LogService);

                var tenantResult = await tenantFlow.RunAsync();

                if (!tenantResult.Success)
                {
                    splashVm.ErrorMessage = tenantResult.ErrorMessage;
                    return;
                }

                // ───── LICENSE ─────
                splashVm.UpdateStatus("Lade Lizenz...", 25);
                await Task.Delay(200);

                // The JSON columns are cast to CHAR so they come back as text for the string
                // properties of TenantRecord.
                var tenantRecord =
                    await _core.MasterMySql.QuerySingleAsync<TenantRecord>(
                        @"SELECT 
                id AS Id,
                name AS Name,
                db_name AS DbName,
                created_at AS CreatedAt,
                is_active AS IsActive,
                license_type AS LicenseType,
                CAST(license_json AS CHAR) AS LicenseJson,
                valid_until AS ValidUntil,
                is_provisioned AS IsProvisioned,
                provisioned_at AS ProvisionedAt,
                CAST(enabled_modules AS CHAR) AS EnabledModules
              FROM tenants
              WHERE name = @name
              LIMIT 1;",
                        new { name = _core.AppSettings.SelectedTenant });

                // License type strings other than the four listed fall back to Free, and so does a
                // null value.
                _core.UpdateLicense(new LicenseModel
                {
                    Type = tenantRecord.LicenseType switch
                    {
                        "Free" => LicenseType.Free,
                        "Standard" => LicenseType.Standard,
                        "Pro" => LicenseType.Pro,
                        "Enterprise" => LicenseType.Enterprise,
                        _ => LicenseType.Free
                    },
                    ValidUntil = tenantRecord.ValidUntil
                });

                // ───── MODULE LOADING ─────
                splashVm.UpdateStatus("Lade Module...", 25);
                await Task.Delay(200);

                // Order matters here: the registry is cleared, then filled from the Modules
                // folder, then sorted.
                ModuleRegistry.Reset();
                ModuleLoader.LoadModules();
                ModuleRegistry.SortModules();

                // ───── UI START ─────
                splashVm.UpdateStatus("Starte Benutzeroberfläche...", 25);
                await Task.Delay(200);

                await Dispatcher.InvokeAsync(() =>
                {
                    // The splash is hidden first, because ShowDialog inside ShowLogin blocks this
                    // callback until the login window closes. The splash is closed only
                    // afterwards.
                    splash.Hide();
                    ShowLogin();
                    splash.Close();
                });
            }
            catch (Exception ex)
            {
                // The full exception text goes onto the splash and to the console; the app keeps
                // running.
                splashVm.ErrorMessage = ex.ToString();
                Console.WriteLine(ex);
            }
        });
    }

    // ───────────────────────── LOGIN ─────────────────────────
    public void ShowLogin(bool isLogout = false)
    {
        // On logout, the modules and navigation state from the previous session are cleared before
        // the next login.
        if (isLogout)
        {
            ModuleRegistry.Reset();
            _core.NavigationStore.Reset();
        }

        var loginView = _provider.GetRequiredService<LoginView>();

        if (loginView.ShowDialog() == true)
        {
            // After a successful login, modules are registered for the user's role before the
            // post-login initialization and before the shell opens.
            LoadModulesForCurrentUser();
            _core.InitializeAfterLogin();
            ShowShell();
        }
        else
        {
            // A cancelled first login ends the app. A login cancelled after a logout does not call
            // Shutdown here.
            if (!isLogout)
                Current.Shutdown();
        }
    }

    // ───────────────────────── MODULES ─────────────────────────
    private void LoadModulesForCurrentUser()
    {
        MasterUser user = _core.AuthService.CurrentUser;

        // The registry starts empty, so the registered set depends only on the current user's
        // role.
        ModuleRegistry.Reset();

        var modules = _provider.GetServices<IModule>();

        foreach (var module in modules)
        {
            // This relies on the ordering of Role values: any role that compares below Admin skips
            // modules that require admin.
            if (module.RequiresAdmin && user.Role < Role.Admin)
                continue;

            ModuleRegistry.RegisterModule(module);
        }

        ModuleRegistry.SortModules();
    }

    // ───────────────────────── SHELL ─────────────────────────
    private Window _currentShell;

    public void ShowShell()
    {
        // A shell left over from an earlier session is closed before a new one is created.
        _currentShell?.Close();

        // ShellViewModel is a singleton, so the same instance is reused on every login. Its logout
        // flag is reset so state from the previous session does not carry over.
        var vm = _provider.GetRequiredService<ShellViewModel>();
        vm.ResetLogoutFlag();


        var shellView = new ShellView { DataContext = vm };

        var main = new MainWindow
        {
            DataContext = vm
        };
        // The view model closes the window through this delegate, without holding a reference to
        // it.
        vm.CloseAction = () => main.Close();

        main.Content = shellView;
        _currentShell = main;

        main.Show();
    }
}
