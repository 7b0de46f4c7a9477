/*
 * Main window view model that exposes the registry's modules, forwards the navigation store's
 * current view and offers navigate and logout commands. Navigation state lives in the shared
 * NavigationStore from CoreServices, and a change there re-raises CurrentView so the bound content
 * updates. Logout sets IsLogout before signing out and closing, so whoever handles the close can
 * tell a logout from a plain window close.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using Dorrira.Core;
using Dorrira.Core.Base;
using Dorrira.Core.Commands;
using Dorrira.Core.Interfaces;
using Dorrira.Core.ModuleManagement;
using Dorrira.Core.Navigation;
using Dorrira.Users.Interfaces;

namespace Dorrira.UI.ViewModels;

public class ShellViewModel : ViewModelBase
{
    private readonly NavigationStore _navigationStore;

    public CoreServices Core { get; }
    public IUserService UserService { get; }
    public ILoggingService Logger { get; }
    public StatusBarViewModel StatusBar { get; }

    public ObservableCollection<IModule> Modules { get; }
    public UserControl? CurrentView => _navigationStore.CurrentView;

    public ICommand NavigateCommand { get; }
    public ICommand LogoutCommand { get; }

    public bool IsLogout { get; private set; }
    public Action? CloseAction { get; set; }

    public ShellViewModel(
        CoreServices core,
        IUserService userService,
        ILoggingService logger,
        ModuleRegistry moduleRegistry,
        StatusBarViewModel statusBar)
    {
        Core = core;
        UserService = userService;
        Logger = logger;
        StatusBar = statusBar;
        // The registry's collection instance is used directly, so modules it gains later appear
        // here too.
        Modules = moduleRegistry.Modules;

        _navigationStore = core.NavigationStore;
        _navigationStore.CurrentViewChanged += () => OnPropertyChanged(nameof(CurrentView));

        NavigateCommand = new NavigateToModuleCommand(_navigationStore);
        LogoutCommand = new RelayCommand(_ => Logout());
    }

    // Nach jedem Login (App.ShowShell): Logout-Flag zurücksetzen und das erste Modul öffnen
    public void ResetLogoutFlag()
    {
        IsLogout = false;
        // With no modules, FirstOrDefault passes null to the navigate command.
        NavigateCommand.Execute(Modules.FirstOrDefault());
    }

    private void Logout()
    {
        IsLogout = true;
        Core.AuthService.Logout();
        CloseAction?.Invoke();
    }
}
