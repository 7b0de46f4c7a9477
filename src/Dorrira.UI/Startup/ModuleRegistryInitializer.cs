/*
 * Adds five feature modules to a ModuleRegistry, resolving each one by its concrete type from the
 * service provider.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
using Dorrira.Core.ModuleManagement;
using Dorrira.Modules.Books;
using Dorrira.Modules.Visions;
using Dorrira.UI.Modules.Logs;
using Dorrira.UI.Modules.Settings;
using Dorrira.UI.Modules.Users;

namespace Dorrira.UI;

public static class ModuleRegistryInitializer
{
    /// <summary>
    /// Modules are registered in the order listed here. GetRequiredService throws
    /// InvalidOperationException for any of these types the provider cannot resolve.
    /// </summary>
    public static void RegisterModules(
        ModuleRegistry registry,
        IServiceProvider provider)
    {
        registry.RegisterModule(provider.GetRequiredService<SettingsModule>());
        registry.RegisterModule(provider.GetRequiredService<LogsModule>());
        registry.RegisterModule(provider.GetRequiredService<BooksModule>());
        registry.RegisterModule(provider.GetRequiredService<UsersModule>());
        registry.RegisterModule(provider.GetRequiredService<VisionModule>());
    }
}
