/*
 * Backs the overlay that sets a new password for one account. SaveAsync checks the input and hands
 * the user id and new password to the user service. Only on success does it log, add a dashboard
 * action and close; on any failure the overlay stays open with ErrorMessage set.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Dorrira.Core;
using Dorrira.Core.Auth;
using Dorrira.Core.Base;
using Dorrira.Core.Commands;
using Dorrira.Core.Interfaces;
using Dorrira.Users.Interfaces;

namespace Dorrira.UI.ViewModels;

public class ChangePasswordOverlayViewModel : ViewModelBase
{
    private readonly MasterUser _user;
    private readonly IUserService _userService;
    private readonly ILoggingService _log;
    private readonly CoreServices _core;
    private string _errorMessage = string.Empty;

    public string NewPassword { get; set; } = string.Empty;
    public string ConfirmPassword { get; set; } = string.Empty;

    public string ErrorMessage
    {
        get => _errorMessage;
        set => SetProperty(ref _errorMessage, value);
    }

    public ICommand SaveCommand { get; }
    public ICommand CancelCommand { get; }
    public Action? CloseAction { get; set; }

    public ChangePasswordOverlayViewModel(MasterUser user, IUserService userService, ILoggingService log, CoreServices core)
    {
        _user = user;
        _userService = userService;
        _log = log;
        _core = core;

        SaveCommand = new RelayCommand(async _ => await SaveAsync());
        // Cancel closes without validating or saving anything.
        CancelCommand = new RelayCommand(_ => CloseAction?.Invoke());
    }

    public async Task SaveAsync()
    {
        // Only empty or whitespace-only input is refused; anything else is passed on as typed,
        // without trimming.
        if (string.IsNullOrWhiteSpace(NewPassword))
        {
            ErrorMessage = "Bitte ein neues Passwort eingeben.";
            return;
        }

        // Ordinal string comparison, so case and whitespace must match exactly.
        if (NewPassword != ConfirmPassword)
        {
            ErrorMessage = "Die Passwörter stimmen nicht überein.";
            return;
        }

        try
        {
            await _userService.ChangePasswordAsync(_user.Id, NewPassword);
        }
        catch (Exception ex)
        {
            ErrorMessage = "Passwort konnte nicht geändert werden.";
            _log.LogError("Settings", "Fehler beim Ändern des Passworts: " + ex.Message);
            return;
        }

        _log.LogInfo("Settings", $"Passwort geändert für {_user.Email}");
        // Appends to the CoreServices dashboard list and notifies its subscribers.
        _core.RaiseDashboardAction("Einstellungen", "Passwort geändert");
        CloseAction?.Invoke();
    }
}
