/*
 * Checks a login against the users table and keeps the signed-in account for the session.
 * LoginAsync looks the email up through the user repository. It rejects unknown, inactive or
 * wrong-password accounts with a logged warning and a failed AuthResult. On success it stores the
 * user, then raises LoggedIn and CurrentUserChanged in that order. Logout clears the user and
 * raises only CurrentUserChanged.
 */
using Dorrira.Core.Interfaces;
using Dorrira.Core.Security;
using System;
using System.Threading.Tasks;

namespace Dorrira.Core.Auth;

public class AuthService : IAuthService
{
    private readonly IUserRepository _users;
    private readonly ILoggingService _log;

    public event Action? CurrentUserChanged;
    public event Action? LoggedIn;

    public MasterUser? CurrentUser { get; private set; }
    public bool IsAuthenticated => CurrentUser != null;

    public AuthService(IUserRepository users, ILoggingService log)
    {
        _users = users;
        _log = log;
    }

    public async Task<AuthResult> LoginAsync(string email, string password)
    {
        var user = await _users.GetByEmailAsync(email);

        if (user == null)
        {
            _log.LogWarning("Auth", $"Login fehlgeschlagen: Benutzer '{email}' unbekannt.");
            return AuthResult.Fail("Benutzer nicht gefunden.");
        }

        if (!user.IsActive)
        {
            _log.LogWarning("Auth", $"Login fehlgeschlagen: Benutzer '{email}' ist deaktiviert.");
            return AuthResult.Fail("Benutzer ist deaktiviert.");
        }

        if (!PasswordHasher.Verify(password, user.PasswordHash))
        {
            _log.LogWarning("Auth", $"Login fehlgeschlagen: falsches Passwort für '{email}'.");
            return AuthResult.Fail("Falsches Passwort.");
        }

        // Set before the events fire, so handlers already read the new user; a failed login leaves
        // any earlier CurrentUser in place.
        CurrentUser = user;
        _log.LogInfo("Auth", $"Angemeldet: {email}");
        LoggedIn?.Invoke();
        CurrentUserChanged?.Invoke();

        return AuthResult.Success(user);
    }

    public void Logout()
    {
        // Logged before clearing so the message still names the user; with nobody signed in the
        // email part is empty, and the event fires anyway.
        _log.LogInfo("Auth", $"Abgemeldet: {CurrentUser?.Email}");
        CurrentUser = null;
        CurrentUserChanged?.Invoke();
    }
}
