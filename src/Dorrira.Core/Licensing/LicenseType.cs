/*
 * License tiers; each needs a LicenseMatrix entry, since lookups use its indexer.
 */
namespace Dorrira.Core.Licensing;

public enum LicenseType
{
    Free,
    Standard,
    Pro,
    Enterprise
}
