/*
 * Holds loaded modules in an observable list alongside the modules path, core services and service
 * provider given at construction.
 */
using Dorrira.Core.Interfaces;
using System.Collections.ObjectModel;

namespace Dorrira.Core.ModuleManagement;

public class ModuleRegistry
{
    public ObservableCollection<IModule> Modules { get; } = new();

    public string ModulesPath { get; }
    public ICoreServices Core { get; }
    public IServiceProvider Provider { get; }

    public ModuleRegistry(string modulesPath, ICoreServices core, IServiceProvider provider)
    {
        ModulesPath = modulesPath;
        Core = core;
        Provider = provider;
    }

    /// <summary>
    /// Null is ignored; duplicates are not checked.
    /// </summary>
    public void RegisterModule(IModule? module)
    {
        if (module == null)
            return;

        Modules.Add(module);
    }

    public IModule? GetFirstModule()
    {
        return Modules.FirstOrDefault();
    }

    public void Clear()
    {
        Modules.Clear();
    }

    public void SortModules()
    {
        // OrderBy is stable, so all unlisted names share rank 6 and keep their registration order
        // after the six fixed ones.
        var ordered = Modules
            .OrderBy(m =>
                m.Name == "Dashboard" ? 0 :
                m.Name == "Buchverwaltung" ? 1 :
                m.Name == "Visionen" ? 2 :
                m.Name == "Logs" ? 3 :
                m.Name == "Benutzerverwaltung" ? 4 :
                m.Name == "Einstellungen" ? 5 :
                6)
            .ToList();

        // Clearing then re-adding keeps the same collection instance that views are bound to.
        Modules.Clear();
        foreach (var m in ordered)
            Modules.Add(m);
    }

    /// <summary>
    /// Unlike Clear, disposes modules that implement IDisposable before emptying the list.
    /// </summary>
    public void Reset()
    {
        foreach (var module in Modules)
        {
            if (module is IDisposable d)
                d.Dispose();
        }

        Modules.Clear();
    }
}
