/*
 * Declares an internal class that has no members or behavior.
 */
using Dorrira.Users.Services;
using Dorrira.Users.Models  ;

namespace Dorrira.Users.Interfaces;

internal class IRoleRepository
{
}
