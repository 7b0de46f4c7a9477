/*
 * Describes the Visions module through IModule and returns a fresh VisionView on every CreateView
 * call.
 */
using System.Windows.Controls;

using Microsoft.Extensions.DependencyInjection;

using Dorrira.Core.Interfaces;

namespace Dorrira.Modules.Visions;

public class VisionModule : IModule
{
    public string ModuleKey => "Visions";
    public string Name => "Visionen";
    public string IconKey => "\uE8D2";
    public bool RequiresAdmin => true;
    public bool IsDefault => false;

    public UserControl CreateView() => new VisionView();
    /// <summary>
    /// Left empty, so the module adds no services to the collection.
    /// </summary>
    public void RegisterServices(IServiceCollection services)
    {
    }
}
