/*
 * Holds the view shown in the main area. Navigate and Reset are the only ways to change it, and
 * each assignment raises CurrentViewChanged, even for the same view.
 */
using System;
using System.Windows.Controls;

namespace Dorrira.Core.Navigation;

public class NavigationStore
{
    private UserControl? _currentView;

    public event Action? CurrentViewChanged;

    public UserControl? CurrentView
    {
        get => _currentView;
        private set
        {
            _currentView = value;
            CurrentViewChanged?.Invoke();
        }
    }

    public void Navigate(UserControl view) => CurrentView = view;

    public void Reset() => CurrentView = null;
}
