/*
 * Declares an internal class with no members; CoreRole aliases the Core Role model.
 */
namespace Dorrira.Users.Services;

using Dorrira.Users.Interfaces;
using Dorrira.Users.Models;

using CoreRole = Dorrira.Core.Models.Role;
using Dorrira.Core.Interfaces;
using Dorrira.Core.Models;
using Dorrira.Core.Auth;

internal class RoleService
{
}
