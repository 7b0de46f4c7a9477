/*
 * Drives the user list. ReloadAsync refills Users from the user service, and the activate,
 * disable, delete and edit-save actions call the service through TryAsync, which logs a failure
 * and shows a snackbar instead of throwing. After a successful call each of these actions invokes
 * the host's ReloadAction rather than reloading itself. Editing keeps the selected user and its
 * overlay in fields between OpenEdit and SaveEditAsync or CloseEdit. The edit values are copies of
 * the user's role and active flag, so cancelling leaves the user object untouched.
 */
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

    /// <summary>
    /// Set only while the edit overlay is open; null makes SaveEditAsync do nothing.
    /// </summary>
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
        // Clearing first leaves the list empty while the service call is pending.
        Users.Clear();
        foreach (var user in await _userService.GetAllUsersAsync())
            Users.Add(user);
    }

    public async Task ActivateAsync(MasterUser user)
    {
        if (!await TryAsync(() => _userService.ActivateUserAsync(user.Id), "Aktivieren", "aktiviert"))
            return;
        ReloadAction?.Invoke();
    }

    public async Task DisableAsync(MasterUser user)
    {
        if (!await TryAsync(() => _userService.DisableUserAsync(user.Id), "Deaktivieren", "deaktiviert"))
            return;
        ReloadAction?.Invoke();
    }

    public async Task DeleteAsync(MasterUser user)
    {
        if (!await TryAsync(() => _userService.DeleteUserAsync(user.Id), "Löschen", "gelöscht"))
            return;
        // Only deletion also writes a warning that names the user's email.
        _log.LogWarning("Users", $"Benutzer gelöscht: {user.Email}");
        ReloadAction?.Invoke();
    }

    private void OpenEdit(MasterUser user)
    {
        _editingUser = user;
        EditRole = user.Role;
        EditIsActive = user.IsActive;
        // The overlay is built around this instance and kept, so CloseEdit can hide the same
        // control.
        _editView = new EditUserOverlay(this);
        ShowOverlayAction?.Invoke(_editView);
    }

    private async Task SaveEditAsync()
    {
        if (_editingUser == null)
            return;

        if (!await TryAsync(() => _userService.UpdateUserAsync(_editingUser.Id, EditRole, EditIsActive), "Speichern", "gespeichert"))
            return;
        // The overlay is closed before the reload is triggered.
        CloseEdit();
        ReloadAction?.Invoke();
    }

    // Dienstaufruf; ein Fehler wird geloggt und angezeigt, statt den Befehl abstürzen zu lassen
    private async Task<bool> TryAsync(Func<Task> call, string action, string done)
    {
        try
        {
            await call();
            return true;
        }
        catch (Exception ex)
        {
            // action and done fill the log text and the snackbar text, e.g. "Löschen" and
            // "gelöscht" for a delete.
            _log.LogError("Users", $"Fehler beim {action}: " + ex.Message);
            SnackbarService.Show($"Benutzer konnte nicht {done} werden.");
            return false;
        }
    }

    private void CloseEdit()
    {
        // Hiding is skipped when no overlay was opened, and the fields are reset either way.
        if (_editView != null)
            HideOverlayAction?.Invoke(_editView);

        _editingUser = null;
        _editView = null;
    }
}
