using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Input;
using Dorrira.Core.Auth;
using Dorrira.Core.Base;
using Dorrira.Core.Commands;
using Dorrira.Core.Interfaces;
using Dorrira.Core.Models;
using Dorrira.UI.Services;
using Dorrira.UI.Views;
using Dorrira.Users.Interfaces;

namespace Dorrira.UI.ViewModels;

public class UsersViewModel : ViewModelBase
{
    private readonly IUserService _userService;
    private readonly ILoggingService _log;

    private MasterUser? _editingUser;
    private UserControl? _editView;

    public ObservableCollection<MasterUser> Users { get; } = new();

    public Action? ReloadAction { get; set; }
    public Action<UserControl>? ShowOverlayAction { get; set; }
    public Action<UserControl>? HideOverlayAction { get; set; }

    public ICommand ActivateCommand { get; }
    public ICommand DisableCommand { get; }
    public ICommand DeleteCommand { get; }
    public ICommand EditCommand { get; }

    // Bearbeiten (EditUserOverlay)
    public Role[] Roles { get; } = Enum.GetValues<Role>();
    public Role EditRole { get; set; }
    public bool EditIsActive { get; set; }
    public ICommand SaveEditCommand { get; }
    public ICommand CancelEditCommand { get; }

    public UsersViewModel(IUserService userService, ILoggingService log)
    {
        _userService = userService;
        _log = log;

        ActivateCommand = new RelayCommand<MasterUser>(async u => await ActivateAsync(u));
        DisableCommand = new RelayCommand<MasterUser>(async u => await DisableAsync(u));
        DeleteCommand = new RelayCommand<MasterUser>(async u => await DeleteAsync(u));
        EditCommand = new RelayCommand<MasterUser>(OpenEdit);
        SaveEditCommand = new RelayCommand(async _ => await SaveEditAsync());
        CancelEditCommand = new RelayCommand(_ => CloseEdit());
    }

    public async Task ReloadAsync()
    {
        Users.Clear();
        foreach (var user in await _userService.GetAllUsersAsync())
            Users.Add(user);
    }

    public async Task ActivateAsync(MasterUser user)
    {
        try
        {
            await _userService.ActivateUserAsync(user.Id);
        }
        catch (Exception ex)
        {
            _log.LogError("Users", "Fehler beim Aktivieren: " + ex.Message);
            SnackbarService.Show("Benutzer konnte nicht aktiviert werden.");
            return;
        }
        ReloadAction?.Invoke();
    }

    public async Task DisableAsync(MasterUser user)
    {
        try
        {
            await _userService.DisableUserAsync(user.Id);
        }
        catch (Exception ex)
        {
            _log.LogError("Users", "Fehler beim Deaktivieren: " + ex.Message);
            SnackbarService.Show("Benutzer konnte nicht deaktiviert werden.");
            return;
        }
        ReloadAction?.Invoke();
    }

    public async Task DeleteAsync(MasterUser user)
    {
        try
        {
            await _userService.DeleteUserAsync(user.Id);
        }
        catch (Exception ex)
        {
            _log.LogError("Users", "Fehler beim Löschen: " + ex.Message);
            SnackbarService.Show("Benutzer konnte nicht gelöscht werden.");
            return;
        }
        _log.LogWarning("Users", $"Benutzer gelöscht: {user.Email}");
        ReloadAction?.Invoke();
    }

    private void OpenEdit(MasterUser user)
    {
        _editingUser = user;
        EditRole = user.Role;
        EditIsActive = user.IsActive;
        _editView = new EditUserOverlay(this);
        ShowOverlayAction?.Invoke(_editView);
    }

    private async Task SaveEditAsync()
    {
        if (_editingUser == null)
            return;

        try
        {
            await _userService.UpdateUserAsync(_editingUser.Id, EditRole, EditIsActive);
        }
        catch (Exception ex)
        {
            _log.LogError("Users", "Fehler beim Speichern: " + ex.Message);
            SnackbarService.Show("Benutzer konnte nicht gespeichert werden.");
            return;
        }
        CloseEdit();
        ReloadAction?.Invoke();
    }

    private void CloseEdit()
    {
        if (_editView != null)
            HideOverlayAction?.Invoke(_editView);

        _editingUser = null;
        _editView = null;
    }
}
