/*
 * Command that turns an IModule parameter into a fresh view on every execution and hands it to the
 * navigation store.
 */
using Dorrira.Core.Interfaces;
using Dorrira.Core.Navigation;
using System.Windows.Controls;

namespace Dorrira.Core.Commands;

public class NavigateToModuleCommand : CommandBase
{
    private readonly NavigationStore _navigationStore;

    public NavigateToModuleCommand(NavigationStore navigationStore)
    {
        _navigationStore = navigationStore;
    }

    public override void Execute(object? parameter)
    {
        // Any other parameter, including null, is ignored without error.
        if (parameter is not IModule module)
            return;

        UserControl view = module.CreateView();
        _navigationStore.Navigate(view);
    }
}
