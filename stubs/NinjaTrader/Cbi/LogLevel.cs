// Stand-in for the trading platform's log level enumeration (not the platform itself): how serious a log entry is.
namespace NinjaTrader.Cbi
{
    /// <summary>How serious a log entry is.</summary>
    public enum LogLevel
    {
        /// <summary>An alert.</summary>
        Alert,

        /// <summary>An error.</summary>
        Error,

        /// <summary>Information.</summary>
        Information,

        /// <summary>A warning.</summary>
        Warning
    }
}
