/*
 * Snapshot of a tenant's license status; HasModule matches enabled module names ignoring case, so
 * "books" finds "Books", and an empty list allows none.
 */
namespace Dorrira.Core.Licensing;

public class LicenseState
{
    public string TenantName { get; set; } = string.Empty;
    public LicenseType LicenseType { get; set; }
    public bool IsActive { get; set; }
    public bool IsExpired { get; set; }
    public DateTime? ValidUntil { get; set; }
    public IReadOnlyList<string> EnabledModules { get; set; } = Array.Empty<string>();

    public bool HasModule(string module) => EnabledModules.Contains(module, StringComparer.OrdinalIgnoreCase);
}
