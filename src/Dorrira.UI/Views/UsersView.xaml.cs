/*
 * Code-behind for the users list: it reloads its view model each time the view loads. It turns the
 * create-user button click into a CreateUserRequested event, which ShellView answers with an
 * overlay.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Dorrira.Core.Auth;
using Dorrira.Core.Interfaces;
using Dorrira.Users.Interfaces;
using Dorrira.UI.ViewModels;

namespace Dorrira.UI.Views;

public partial class UsersView : UserControl
{
    /// <summary>
    /// Wird ausgelöst, wenn der Benutzer auf die Schaltfläche zum Anlegen eines Benutzers klickt.
    /// </summary>
    public event Action? CreateUserRequested;

    public UsersView()
    {
        InitializeComponent();
        Loaded += UsersView_Loaded;
    }

    /// <summary>
    /// Loaded can fire more than once, for example when the view is added to the tree again, and
    /// each time the list reloads.
    /// </summary>
    private async void UsersView_Loaded(object sender, RoutedEventArgs e)
    {
        if (DataContext is UsersViewModel vm)
            await vm.ReloadAsync();
    }

    private void CreateUser_Click(object sender, RoutedEventArgs e)
    {
        CreateUserRequested?.Invoke();
    }
}
