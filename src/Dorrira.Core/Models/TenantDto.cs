/*
 * Flat tenant record with snake_case property names; License_Type stays a string rather than a
 * LicenseType value.
 */
namespace Dorrira.Core.Licensing;

public class TenantDto
{
    public string Name { get; set; } = string.Empty;
    public string Db_Name { get; set; } = string.Empty;
    public string License_Type { get; set; } = string.Empty;
    public bool Is_Active { get; set; }
    public DateTime Created_At { get; set; }
    public string? License_Json { get; set; }
    public DateTime? Valid_Until { get; set; }
}
