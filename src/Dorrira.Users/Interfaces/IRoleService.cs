/*
 * Declares an internal class that has no members or behavior.
 */
using Dorrira.Users.Models;
using Dorrira.Users.Services;

namespace Dorrira.Users.Interfaces;

internal class IRoleService
{
}
