/*
 * Login contract: an async login returns an AuthResult, while events announce a login and changes
 * of the current user.
 */
using Dorrira.Core.Auth;
using System;
using System.Threading.Tasks;

namespace Dorrira.Core.Interfaces;

public interface IAuthService
{
    event Action? CurrentUserChanged;
    event Action? LoggedIn;

    MasterUser? CurrentUser { get; }
    bool IsAuthenticated { get; }
    Task<AuthResult> LoginAsync(string email, string password);

    void Logout();
}
