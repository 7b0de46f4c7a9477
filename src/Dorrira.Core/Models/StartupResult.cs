/*
 * Outcome of application startup, built through static factories: Fail and RequireSetup report
 * failure with a code and message, Ok carries the tenant and user, and SuccessResult carries
 * neither. Log writes the outcome to a LogService under the StartupFlow category and returns the
 * same instance, so a factory call can be logged inline.
 */
using Dorrira.Core.Auth;
using Dorrira.Core.Logging;

namespace Dorrira.Core.Models;

public class StartupResult
{
    public bool Success { get; set; }
    /// <summary>
    /// Empty rather than null on success, so the code and message can be formatted without null
    /// checks.
    /// </summary>
    public string ErrorCode { get; set; } = string.Empty;
    public string ErrorMessage { get; set; } = string.Empty;
    /// <summary>
    /// Tenant and User stay null unless the result came from Ok.
    /// </summary>
    public Tenant? Tenant { get; set; }
    public MasterUser? User { get; set; }

    public List<string> Messages { get; set; } = new();

    // --------------------------------------------------------
    // ERROR
    // --------------------------------------------------------
    public static StartupResult Fail(string code, string message)
    {
        return new StartupResult
        {
            Success = false,
            ErrorCode = code,
            ErrorMessage = message
        };
    }

    // --------------------------------------------------------
    // SUCCESS mit User
    // --------------------------------------------------------
    public static StartupResult Ok(Tenant tenant, MasterUser user)
    {
        return new StartupResult
        {
            Success = true,
            Tenant = tenant,
            User = user
        };
    }

    // --------------------------------------------------------
    // SUCCESS ohne User
    // --------------------------------------------------------
    public static StartupResult SuccessResult()
    {
        return new StartupResult
        {
            Success = true
        };
    }

    // --------------------------------------------------------
    // Logging
    // --------------------------------------------------------
    public StartupResult Log(LogService log)
    {
        // Success alone decides the level, so RequireSetup is logged as an error, such as
        // "SETUP_REQUIRED: Setup erforderlich."
        if (!Success)
            log.LogError("StartupFlow", $"{ErrorCode}: {ErrorMessage}");
        else
            log.LogInfo("StartupFlow", "Startup erfolgreich.");

        return this;
    }

    // --------------------------------------------------------
    // Setup required
    // --------------------------------------------------------
    public static StartupResult RequireSetup()
    {
        return new StartupResult
        {
            Success = false,
            ErrorCode = "SETUP_REQUIRED",
            ErrorMessage = "Setup erforderlich."
        };
    }
}
