/*
 * License data for the app: only Type, ValidUntil and RawJson are stored, while module flags and
 * limits are read live from LicenseMatrix for the current Type; ValidUntil is not checked here.
 */
namespace Dorrira.Core.Licensing;

public class LicenseModel
{
    public LicenseType Type { get; set; } = LicenseType.Free;
    public DateTime ValidUntil { get; set; }

    private LicenseDefinition Def => LicenseMatrix.Definitions[Type];

    public bool ModuleBooks => Def.ModuleBooks;
    public bool ModuleUsers => Def.ModuleUsers;
    public bool ModuleVisions => Def.ModuleVisions;

    public int MaxBooks => Def.MaxBooks;
    public int MaxUsers => Def.MaxUsers;
    public int MaxVisions => Def.MaxVisions;

    public string? RawJson { get; set; }   // Für JSON-Import, falls nötig
}
