/*
 * License holder whose license type defaults to Free.
 */
using Dorrira.Core.Licensing;

namespace Dorrira.Core.Models;

public class Tenant
{
    public LicenseType LicenseType { get; set; } = LicenseType.Free;
}
