/// <summary>
/// Pairs each error category with a fixed code string; both types sit in the global namespace, and
/// ExceptionMapper returns them together.
/// </summary>
public static class ErrorCode
{
    public const string Validation = "VAL-001";
    public const string Authentication = "AUTH-001";
    public const string Authorization = "AUTHZ-001";
    public const string Database = "DB-001";
    public const string Storage = "STO-001";
    public const string Network = "NET-001";
    public const string System = "SYS-500";
}

public enum ErrorCategory
{
    Validation,
    Authentication,
    Authorization,
    Database,
    Storage,
    Network,
    System
}
