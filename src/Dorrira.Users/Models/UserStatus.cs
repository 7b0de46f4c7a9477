/*
 * Declares an internal class that has no members or behavior.
 */
namespace Dorrira.Users.Models;

using Dorrira.Core.Auth;
using Dorrira.Core.Models;

internal class UserStatus
{
}
