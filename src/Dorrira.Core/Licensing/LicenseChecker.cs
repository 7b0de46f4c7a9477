/*
 * Answers license questions for a tenant by looking up its tier in LicenseMatrix and applying a
 * caller-supplied selector.
 */
using Dorrira.Core.Models;

namespace Dorrira.Core.Licensing;

public static class LicenseChecker
{
    public static bool HasModule(Tenant tenant, Func<LicenseDefinition, bool> selector)
    {
        var def = LicenseMatrix.Definitions[tenant.LicenseType];
        return selector(def);
    }

    public static bool IsWithinLimit(Tenant tenant, Func<LicenseDefinition, int> selector, int currentValue)
    {
        var def = LicenseMatrix.Definitions[tenant.LicenseType];
        // Strict comparison: with Standard's MaxBooks of 250, a count of 249 passes and 250 fails,
        // so pass the count before adding.
        return currentValue < selector(def);
    }
}
