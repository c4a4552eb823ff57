// Stand-in for the analytics service's log levels.
namespace Microsoft.AppCenter
{
    /// <summary>
    /// Log levels, most verbose first.
    /// </summary>
    public enum LogLevel
    {
        Verbose = 2,
        Debug = 3,
        Info = 4,
        Warn = 5,
        Error = 6,
        Assert = 7,
        None = 99
    }
}
