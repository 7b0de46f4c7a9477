using System;
using System.Windows.Controls;
using Microsoft.Extensions.DependencyInjection;
using Dorrira.Core.Interfaces;
using Dorrira.UI.ViewModels;
using Dorrira.UI.Views;

namespace Dorrira.UI.Modules.Users;

public class UsersModule : IModule
{
    private readonly IServiceProvider _provider;
    public bool RequiresAdmin => true;
    public bool IsDefault => false;
    public void RegisterServices(IServiceCollection services)
    {
       
    }
    // RequiresAdmin wird auf true gesetzt, damit nur Admins das Modul sehen

    public string ModuleKey => "Users";

    public UsersModule(IServiceProvider provider)
    {
        _provider = provider;
    }

    public string Name => "Benutzerverwaltung";

    public string? IconKey { get; } = "IconUsers";

    public UserControl CreateView()
    {
        // Both UsersView and UsersViewModel must be registered, otherwise GetRequiredService
        // throws.
        var view = _provider.GetRequiredService<UsersView>();
        view.DataContext = _provider.GetRequiredService<UsersViewModel>();
        return view;
    }
}
