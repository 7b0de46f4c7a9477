/*
 * Declares an internal class with no members, so it has no behavior.
 */
namespace Dorrira.Core.Licensing;

internal class LicenseService
{
}
