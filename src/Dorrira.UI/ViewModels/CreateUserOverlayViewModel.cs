/*
 * Backs the overlay that creates a user. The bound fields are validated, the password is hashed
 * and a new active MasterUser is passed to the user service. The host supplies ReloadAction and
 * CloseAction. After a successful create the core gets a dashboard action entry, then the list is
 * reloaded and the overlay closed, in that order. Any validation or service failure only sets
 * ErrorMessage and leaves the overlay open.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Dorrira.Core;
using Dorrira.Core.Auth;
using Dorrira.Core.Base;
using Dorrira.Core.Commands;
using Dorrira.Core.Interfaces;
using Dorrira.Core.Models;
using Dorrira.Core.Security;
using Dorrira.Users.Interfaces;

namespace Dorrira.UI.ViewModels;

public class CreateUserOverlayViewModel : ViewModelBase
{
    private readonly IUserService _userService;
    private readonly ILoggingService _log;
    private readonly CoreServices _core;
    private string _errorMessage = string.Empty;

    public string Email { get; set; } = string.Empty;
    public string Password { get; set; } = string.Empty;
    public string ConfirmPassword { get; set; } = string.Empty;
    public Role Role { get; set; } = Role.User;
    /// <summary>
    /// Lists every Role value for the role picker, while Role itself starts at Role.User.
    /// </summary>
    public Role[] Roles { get; } = Enum.GetValues<Role>();

    public string ErrorMessage
    {
        get => _errorMessage;
        set => SetProperty(ref _errorMessage, value);
    }

    public ICommand CreateCommand { get; }
    public ICommand CancelCommand { get; }

    public Action? ReloadAction { get; set; }
    public Action? CloseAction { get; set; }

    public CreateUserOverlayViewModel(IUserService userService, ILoggingService log, CoreServices core)
    {
        _userService = userService;
        _log = log;
        _core = core;

        // CreateAsync catches service errors itself, so the async command body does not pass them
        // on.
        CreateCommand = new RelayCommand(async _ => await CreateAsync());
        CancelCommand = new RelayCommand(_ => CloseAction?.Invoke());
    }

    public async Task CreateAsync()
    {
        // Whitespace-only email or password counts as missing. The email is trimmed before saving,
        // but ConfirmPassword is compared exactly, so a trailing space in only one field makes a
        // mismatch.
        if (string.IsNullOrWhiteSpace(Email) || string.IsNullOrWhiteSpace(Password))
        {
            ErrorMessage = "Bitte E-Mail und Passwort eingeben.";
            return;
        }

        if (Password != ConfirmPassword)
        {
            ErrorMessage = "Die Passwörter stimmen nicht überein.";
            return;
        }

        try
        {
            await _userService.CreateUserAsync(new MasterUser
            {
                Email = Email.Trim(),
                PasswordHash = PasswordHasher.Hash(Password),
                Role = Role,
                IsActive = true
            });
        }
        catch (Exception ex)
        {
            ErrorMessage = "Benutzer konnte nicht angelegt werden.";
            _log.LogError("Users", "Fehler beim Anlegen: " + ex.Message);
            return;
        }

        _core.RaiseDashboardAction("Benutzer", $"Benutzer angelegt: {Email.Trim()}");
        ReloadAction?.Invoke();
        CloseAction?.Invoke();
    }
}
