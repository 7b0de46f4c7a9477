/*
 * Account row of the users table; new instances are active, with role User and empty email and
 * hash.
 */
using Dorrira.Core.Models;

namespace Dorrira.Core.Auth;

public class MasterUser
{
    public int Id { get; set; }
    public string Email { get; set; } = string.Empty;
    public string PasswordHash { get; set; } = string.Empty;
    public Role Role { get; set; } = Role.User;
    public bool IsActive { get; set; } = true;
}
