/*
 * User access levels, ordered from User through Admin to RootAdmin.
 */
namespace Dorrira.Core.Models;

public enum Role
{
    User,
    Admin,
    RootAdmin
}
