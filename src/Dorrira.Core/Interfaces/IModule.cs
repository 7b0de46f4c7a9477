using Microsoft.Extensions.DependencyInjection;
using System.Windows.Controls;

namespace Dorrira.Core.Interfaces;

public interface IModule
{
    /// <summary>
    /// ModuleRegistry.SortModules orders by Name, so changing Name moves the module's position.
    /// </summary>
    string Name { get; }

    // Ein interner Schlüssel, unabhängig vom Anzeigenamen
    string ModuleKey { get; }

    bool RequiresAdmin { get; }           // Nur Admins dürfen sehen
    bool IsDefault { get; }               // Wird automatisch geladen

    UserControl CreateView();
    void RegisterServices(IServiceCollection services);
}
