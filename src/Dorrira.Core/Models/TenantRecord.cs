/*
 * Tenant data read with SELECT * in StartupFlowService.
 */
using System;

namespace Dorrira.Core.Models;

// Zeile der Master-Tabelle "tenants"
public class TenantRecord
{
    public int Id { get; set; }
    public string Name { get; set; } = string.Empty;
    public string DbName { get; set; } = string.Empty;
    public DateTime CreatedAt { get; set; }
    public bool IsActive { get; set; }
    /// <summary>
    /// Kept as text; ApplyModulesAsync parses it with Enum.Parse, so it must name a LicenseType
    /// member.
    /// </summary>
    public string LicenseType { get; set; } = "Free";
    public string? LicenseJson { get; set; }
    public DateTime ValidUntil { get; set; }
    public bool IsProvisioned { get; set; }
    public DateTime? ProvisionedAt { get; set; }
    /// <summary>
    /// JSON array of module keys written by ApplyModulesAsync; null until then.
    /// </summary>
    public string? EnabledModules { get; set; }
}
