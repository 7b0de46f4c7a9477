/*
 * Settings model saved as JSON by JsonConfigService: a list of tenants, each with its MySQL
 * connection data, and the name of the selected one. SetupResult carries the same connection
 * fields plus a success flag.
 */
using System.Collections.Generic;

namespace Dorrira.Core.Settings;

public class AppSettings
{
    public List<TenantModel> Tenants { get; set; } = new();
    /// <summary>
    /// Must equal a tenant Name exactly for StartupFlowService to find it.
    /// </summary>
    public string SelectedTenant { get; set; } = string.Empty;
}

public class TenantModel
{
    public string Name { get; set; } = string.Empty;
    public DatabaseSettings DatabaseSettings { get; set; } = new();
}

public class DatabaseSettings
{
    public string Host { get; set; } = string.Empty;
    /// <summary>
    /// 3306 is the standard MySQL port.
    /// </summary>
    public int Port { get; set; } = 3306;
    public string Database { get; set; } = string.Empty;
    public string User { get; set; } = string.Empty;
    public string Password { get; set; } = string.Empty;
}

public class SetupResult
{
    public bool Success { get; set; }
    public string Host { get; set; } = string.Empty;
    public int Port { get; set; } = 3306;
    public string Database { get; set; } = string.Empty;
    public string User { get; set; } = string.Empty;
    public string Password { get; set; } = string.Empty;
}
