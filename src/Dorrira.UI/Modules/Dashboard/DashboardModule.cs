/*
 * Registers the dashboard as a module that every user may open and that is shown at start.
 * CreateView resolves the view and its view model from the service provider and joins them through
 * DataContext.
 */
using System;
using System.Windows.Controls;
using Microsoft.Extensions.DependencyInjection;
using Dorrira.Core.Interfaces;
using Dorrira.UI.Views;

namespace Dorrira.UI.Modules.Dashboard;

public class DashboardModule : IModule
{
    private readonly IServiceProvider _provider;
    public bool RequiresAdmin => false;   // Jeder kann das Dashboard öffnen
    public bool IsDefault => true;        // Wird beim App-Start angezeigt
    public void RegisterServices(IServiceCollection services)
    {

    }

    public string ModuleKey => "Dashboard";

    public DashboardModule(IServiceProvider provider)
    {
        _provider = provider;
    }

    public string Name => "Dashboard";

    public string? IconKey { get; } = "\uE894";

    public UserControl CreateView()
    {
        var view = _provider.GetRequiredService<DashboardView>();
        // Both are resolved on each call, so whether fresh instances come back depends on how they
        // were registered.
        view.DataContext = _provider.GetRequiredService<DashboardViewModel>();
        return view;
    }
}
