/*
 * One license tier's module switches and item limits.
 */
namespace Dorrira.Core.Licensing;

public class LicenseDefinition
{
    public LicenseType LicenseType { get; set; }

    // MODULE
    public bool ModuleBooks { get; set; }
    public bool ModuleUsers { get; set; }
    public bool ModuleVisions { get; set; }

    // LIMITS
    public int MaxBooks { get; set; }
    public int MaxUsers { get; set; }
    public int MaxVisions { get; set; }

    public bool IsModuleAllowed(string key)
    {
        // Keys match exactly and case-sensitively; any other key, including "books", is allowed,
        // so modules not listed here are never blocked by license.
        return key switch
        {
            "Books" => ModuleBooks,
            "Users" => ModuleUsers,
            "Visions" => ModuleVisions,
            _ => true
        };
    }
}
