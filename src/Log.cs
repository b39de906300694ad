/*
 * Declares the filter kinds, a callback that takes a batch of logs, and a log entry whose only
 * field here is the number of bytes sent.
 */
using DaltaNix.WellKnownUriParser;

namespace DaltaNix.AccessAnalyzer {
    public enum ELogFilter {
        All,
        Unknown,
        Host,
        RemoteLog,
        User,
        Date,
        Month,
        Day,
        Weekday,
        Hour,
        Method,
        Requested,
        HTTP,
        StatusCode,
        SendSize,
        Referer,
        Domain,
        SearchPhrase,
        UserAgent,
        And,
        Or,
        Nand,
        Nor
    }
    public delegate void UpdateFunc(Log[] logs);

    public class Log {
        public long SendSize;
    }
}
