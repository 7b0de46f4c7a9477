/*
 * Carries a login outcome: Fail fills only Error, Success fills only User, and IsSuccess says
 * which one callers should read.
 */
namespace Dorrira.Core.Auth;

public class AuthResult
{
    public bool IsSuccess { get; set; }
    public string? Error { get; set; }
    public MasterUser? User { get; set; }

    public static AuthResult Fail(string error) => new()
    {
        IsSuccess = false,
        Error = error
    };

    public static AuthResult Success(MasterUser user) => new()
    {
        IsSuccess = true,
        User = user
    };
}
