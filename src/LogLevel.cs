/// <summary>
/// Log severities ordered by value, with NOLOG set far above the highest real level.
/// </summary>
public enum LogLevel
{
    DEBUG = 1,
    INFO = 2,
    WARNING = 3,
    ERROR = 4,
    EXCEPTION = 5,
    NOLOG = 9999,
}
