/*
 * Backs the settings screen: a theme switch, the database connection fields of the selected
 * tenant, saving, and a change-password overlay. The constructor finds the tenant whose name
 * matches AppSettings.SelectedTenant and copies its database settings into the editable Tenant
 * properties. Save writes those properties back onto the tenant's settings before persisting UI
 * and app settings. The overlay is shown and hidden only through ShowOverlayAction and
 * HideOverlayAction, which the hosting shell assigns.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Dorrira.Core;
using Dorrira.Core.Auth;
using Dorrira.Core.Base;
using Dorrira.Core.Commands;
using Dorrira.Core.Interfaces;
using Dorrira.Core.Settings;
using Dorrira.UI.Services;
using Dorrira.UI.ViewModels;
using Dorrira.UI.Views;
using Dorrira.Users.Interfaces;

namespace Dorrira.UI.Modules.Settings
{
    public class SettingsViewModel : ViewModelBase
    {
        private readonly ThemeService _themeService;
        private readonly UISettingsService _uiSettings;
        private readonly IUserService _userService;
        private readonly IAuthService _auth;
        private readonly ILoggingService _log;
        private readonly CoreServices _core;
        private TenantModel _activeTenant;
        private bool _isDarkTheme;

        public Action<UserControl>? ShowOverlayAction { get; set; }
        public Action<UserControl>? HideOverlayAction { get; set; }

        public SettingsViewModel(
            IAuthService authService,
            IUserService userService,
            ThemeService themeService,
            UISettingsService uiSettings,
            ILoggingService log,
            CoreServices core)
        {
            _auth = authService;
            _userService = userService;
            _themeService = themeService;
            _uiSettings = uiSettings;
            _log = log;
            _core = core;

            // FirstOrDefault yields null when no tenant name matches; the null-forgiving operator
            // only quiets the compiler, and the check below handles that case.
            _activeTenant = _core.AppSettings.Tenants
                .FirstOrDefault(t => t.Name == _core.AppSettings.SelectedTenant)!;

            _isDarkTheme = _themeService.CurrentTheme == ThemeType.Dark;
            ChangePasswordCommand = new RelayCommand(_ => OpenPasswordOverlay());

            // Without a matching tenant the constructor stops here, so the tenant fields are not
            // loaded.
            if (_activeTenant is null)
            {
                SnackbarService.Show("Kein aktiver Tenant gefunden.");
                return;
            }

            LoadTenantDb();

            SaveCommand = new RelayCommand(Save);
        }

        // -----------------------------
        // Theme Switch
        // -----------------------------
        public bool IsDarkTheme
        {
            get => _isDarkTheme;
            set
            {
                if (_isDarkTheme == value)
                    return;

                _isDarkTheme = value;
                OnPropertyChanged(nameof(IsDarkTheme));

                // The theme choice is stored in UI settings but only written out when Save runs;
                // the theme itself is applied at once.
                _uiSettings.Settings.Theme = value ? "Dark" : "Light";
                _themeService.SetTheme(value ? ThemeType.Dark : ThemeType.Light);
            }
        }

        // -----------------------------
        // TENANT-DATENBANK SETTINGS
        // -----------------------------
        public string TenantHost { get; set; }
        public string TenantPort { get; set; }
        public string TenantDatabase { get; set; }
        public string TenantUsername { get; set; }
        public string TenantPassword { get; set; }

        private void LoadTenantDb()
        {
            var db = _activeTenant.DatabaseSettings;

            TenantHost = db.Host;
            // The port is held as text for the input box; Save parses it back.
            TenantPort = db.Port.ToString();
            TenantDatabase = db.Database;
            TenantUsername = db.User;
            TenantPassword = db.Password;
        }

        // -----------------------------
        // SPEICHERN
        // -----------------------------
        private void Save(object parameter)
        {
            var db = _activeTenant.DatabaseSettings;

            db.Host = TenantHost;
            // A port that does not parse as an integer, such as an empty box or 33o6, is saved as
            // 3306; 5432 stays 5432.
            db.Port = int.TryParse(TenantPort, out var p) ? p : 3306;
            db.Database = TenantDatabase;
            db.User = TenantUsername;
            db.Password = TenantPassword;

            // UI settings, which hold the theme, and app settings, which hold the tenant list, are
            // each saved.
            _uiSettings.Save();
            _core.SaveAppSettings();

            SnackbarService.Show("Einstellungen gespeichert");
        }

        // -----------------------------
        // PASSWORT ÄNDERN
        // -----------------------------
        public ICommand ChangePasswordCommand { get; }

        private void OpenPasswordOverlay()
        {
            // Nothing happens unless the host has set ShowOverlayAction and a user is logged in.
            if (ShowOverlayAction == null)
                return;

            var user = _auth.CurrentUser;
            if (user == null)
                return;

            var vm = new ChangePasswordOverlayViewModel(user, _userService, _log, _core);
            var view = new ChangePasswordOverlayView { DataContext = vm };

            // Closing passes this same view to HideOverlayAction, so the host knows which overlay
            // to remove.
            vm.CloseAction = () =>
            {
                HideOverlayAction?.Invoke(view);
            };

            ShowOverlayAction.Invoke(view);
        }


        // -----------------------------
        // GEMEINSAMER INPUT
        // -----------------------------
        public ICommand SaveCommand { get; }
    }
}
