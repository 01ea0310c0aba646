/*
 * Holds one activity log record as settable properties: application, user, version, page,
 * activity, action, object, message and a 64-bit duration, plus PartitionKey and RowKey.
 * ActivityLogService fills every field except the two keys before posting it, so the keys stay
 * null in its entries.
 */
using System;

namespace AlveNix.Shared
{
    public class LogEntry
    {
        //* --------------------------------------------------------------------
        //* Globals
        //* --------------------------------------------------------------------
        //
        public string PartitionKey { get; set; }
        public string RowKey { get; set; }
        public string application { get; set; }
        public string username { get; set; }
        public string Version { get; set; }
        public string Page { get; set; }
        public string Activity { get; set; }
        public Int64 Duration { get; set; }
        public string Message { get; set; }
        public string Object { get; set; }
        public string Action { get; set; }


        public LogEntry()
        {
        }

    }
    
}
