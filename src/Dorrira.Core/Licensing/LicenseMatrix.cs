/*
 * Fixed table of the four tiers' module switches and limits, read by LicenseChecker and
 * LicenseModel through the dictionary indexer, so every LicenseType needs an entry here or lookups
 * throw KeyNotFoundException.
 */
namespace Dorrira.Core.Licensing;

public static class LicenseMatrix
{
    /// <summary>
    /// Limits act as exclusive upper bounds in LicenseChecker.IsWithinLimit: a MaxUsers of 0
    /// rejects even the first user, and int.MaxValue lets any smaller count pass. Books stay
    /// enabled in every tier.
    /// </summary>
    public static readonly Dictionary<LicenseType, LicenseDefinition> Definitions = new()
    {
        [LicenseType.Free] = new LicenseDefinition
        {
            LicenseType = LicenseType.Free,
            ModuleBooks = true,
            ModuleUsers = false,
            ModuleVisions = false,
            MaxBooks = 20,
            MaxUsers = 0,
            MaxVisions = 0
        },

        [LicenseType.Standard] = new LicenseDefinition
        {
            LicenseType = LicenseType.Standard,
            ModuleBooks = true,
            ModuleUsers = true,
            ModuleVisions = false,
            MaxBooks = 250,
            MaxUsers = 2,
            MaxVisions = 0
        },

        [LicenseType.Pro] = new LicenseDefinition
        {
            LicenseType = LicenseType.Pro,
            ModuleBooks = true,
            ModuleUsers = true,
            ModuleVisions = true,
            MaxBooks = 1000,
            MaxUsers = 20,
            MaxVisions = 10
        },

        [LicenseType.Enterprise] = new LicenseDefinition
        {
            LicenseType = LicenseType.Enterprise,
            ModuleBooks = true,
            ModuleUsers = true,
            ModuleVisions = true,
            MaxBooks = int.MaxValue,
            MaxUsers = int.MaxValue,
            MaxVisions = int.MaxValue
        }
    };
}
