/*
 * Fills the dependency-injection container in one pass: core, database, settings and logging
 * services first, then each module's services, view models and views, and finally the shell view
 * model. Singletons are shared for the app's lifetime, while anything registered as transient is
 * created fresh on each resolve. Only appsettings.json is read right away; every other
 * registration waits until something resolves it.
 */
using Microsoft.Extensions.DependencyInjection;
using Dorrira.Core;
using Dorrira.Core.Interfaces;
using Dorrira.Core.Logging;
using Dorrira.Core.Navigation;
using Dorrira.Core.Services;
using Dorrira.Core.Settings;
using Dorrira.Modules.Books.Interfaces;
using Dorrira.Modules.Books.Repositories;
using Dorrira.Modules.Books.Services;
using Dorrira.Modules.Logs.ViewModels;
using Dorrira.Modules.Logs.Views;
using Dorrira.UI.Modules.Dashboard;
using Dorrira.UI.Modules.Settings;
using Dorrira.UI.Services;
using Dorrira.UI.ViewModels;
using Dorrira.UI.Views;
using Dorrira.Users.Interfaces;
using Dorrira.Users.Services;
using System;
using System.IO;
using System.Text.Json;

namespace Dorrira.UI.Startup
{
    internal static class ServiceRegistration
    {
        public static void Register(IServiceCollection services)
        {
            // CORE SERVICES
            services.AddSingleton<ICryptoService, CryptoService>();
            services.AddSingleton<NavigationStore>();
            services.AddSingleton<IJsonConfigService, JsonConfigService>();

            // Registers the AuthService held by the resolved CoreServices object under that
            // property's type; the lookup happens lazily, on first resolve.
            services.AddSingleton(sp => sp.GetRequiredService<CoreServices>().AuthService);

            //DB SERVICE

            // 1. Konkreter Service wird singleton registriert
            services.AddSingleton<MySqlConnectorService>();

            // 2. Interfaces verwenden denselben Singleton
            services.AddSingleton<IMySqlConnectorService>(sp => sp.GetRequiredService<MySqlConnectorService>());
            // Both interfaces forward to the one concrete singleton. Registering each interface
            // directly against MySqlConnectorService would create separate instances.
            services.AddSingleton<IMySqlService>(sp => sp.GetRequiredService<MySqlConnectorService>());

            // SETTINGS SERVICE
            var settingsPath = Path.Combine(
             Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
              "Dorrira",
              "appsettings.json"
              );

            AppSettings settings;

            // Read eagerly during registration. No file gives defaults, and a JSON null also gives
            // defaults. A JsonException from malformed content propagates out of Register.
            if (File.Exists(settingsPath))
            {
                var json = File.ReadAllText(settingsPath);
                settings = JsonSerializer.Deserialize<AppSettings>(json) ?? new AppSettings();
            }
            else
            {
                settings = new AppSettings();
            }

            // The instance itself is registered, so every consumer shares this one AppSettings
            // object.
            services.AddSingleton(settings);

            // LOG SERVICE
            services.AddSingleton<ILogger>(provider =>
            {
                var logDir = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                "Dorrira",
                "logs"
                 );

                // This runs on the first resolve of ILogger, so the log folder is created only
                // when logging is first needed.
                Directory.CreateDirectory(logDir);

                var logFile = Path.Combine(logDir, "dorrira.log");
                return new FileLogger(logFile, 5);
            });
            // Building the LoggingService resolves ILogger, so it wraps the same FileLogger
            // singleton that other ILogger consumers get.
            services.AddSingleton<ILoggingService>(provider =>
            {
                var logService = new LogService();

                // FileLogger aus DI holen
                var fileLogger = provider.GetRequiredService<ILogger>();

                // LogService als Provider-Adapter registrieren
                logService.RegisterLogger(fileLogger);

                return logService;
            });

            // LOGGING MODULE
            services.AddTransient<LoggingViewModel>();
            services.AddTransient<LoggingView>();

            // USERS MODULE
            services.AddSingleton<IUserRepository, Dorrira.Core.Repositories.UserRepository>();
            services.AddSingleton<IUserService, UserService>();
            services.AddTransient<LoginView>();
            services.AddTransient<LoginViewModel>();
            services.AddTransient<UsersViewModel>();
            // Uses a factory so each new UsersView gets a freshly resolved transient
            // UsersViewModel as its DataContext.
            services.AddTransient<UsersView>(provider =>
               new UsersView
               {
                   DataContext = provider.GetRequiredService<UsersViewModel>()
               });

            // BOOKS MODULE
            services.AddSingleton<IBookRepository, BookRepository>();
            services.AddSingleton<IOpenLibraryService, OpenLibraryService>();
            services.AddSingleton<IBookService, BookService>();
            services.AddTransient<ILoanService, LoanService>();
            services.AddTransient<IExportService, PdfExportService>();
            services.AddTransient<BookManagerViewModel>();

            // SETTINGS MODULE
            services.AddSingleton<ThemeService>();
            // ThemeService above is a singleton, so CurrentTheme outlives these transient settings
            // view models and views.
            services.AddTransient<SettingsViewModel>();
            services.AddTransient<SettingsView>();
            // Because this is a singleton, the settings file is read once, on first resolve, and
            // every consumer shares one Settings object.
            services.AddSingleton<UISettingsService>();

            //DASHBOARD MODULE
            services.AddTransient<DashboardViewModel>();
            services.AddTransient<Views.DashboardView>();

            // SHELL WINDOW
            services.AddTransient<ShellViewModel>();
        }
    }
}
