/*
 * Application version as a const, so referencing assemblies embed it at build time.
 */
namespace Dorrira.Core.Versioning;

public static class AppInfo
{
    public const string Version = "1.0.2";

}
