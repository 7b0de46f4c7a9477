/*
 * Finds plugin modules at runtime. Every DLL in the modules folder is loaded, and each concrete
 * IModule type in it is built through dependency injection and registered in the ModuleRegistry. A
 * missing folder loads nothing, and a failing file is logged and skipped.
 */
using Dorrira.Core.Interfaces;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Dorrira.Core.ModuleManagement;

// Lädt Zusatzmodule (IModule) aus den DLLs im Modulordner
public class ModuleLoader
{
    private readonly string _modulesPath;
    private readonly ModuleRegistry _registry;
    private readonly IServiceProvider _provider;

    public ModuleLoader(string modulesPath, ModuleRegistry registry, IServiceProvider provider)
    {
        _modulesPath = modulesPath;
        _registry = registry;
        _provider = provider;
    }

    public void LoadModules()
    {
        if (!Directory.Exists(_modulesPath))
            return;

        foreach (var file in Directory.GetFiles(_modulesPath, "*.dll"))
        {
            try
            {
                // GetTypes throws if any type in the assembly cannot be loaded, which sends the
                // whole file to the catch block.
                var moduleTypes = Assembly.LoadFrom(file).GetTypes()
                    .Where(t => typeof(IModule).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface);

                foreach (var type in moduleTypes)
                    _registry.RegisterModule((IModule)ActivatorUtilities.CreateInstance(_provider, type));
            }
            catch (Exception ex)
            {
                // Defekte DLL überspringen, die übrigen Module werden weiter geladen
                _provider.GetService<ILoggingService>()?.LogError("Module", $"{Path.GetFileName(file)} nicht geladen: {ex.Message}");
            }
        }
    }
}
