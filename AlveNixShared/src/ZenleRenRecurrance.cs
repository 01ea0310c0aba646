/*
 * Pairs a Graph recurrence pattern with its recurrence range; both may be null.
 */
using System.Runtime.CompilerServices;
using Microsoft.Graph;
using Microsoft.Graph.Models;


namespace AlveNix.Shared
{
    public class ZenleRenRecurrance
    {
        public RecurrencePattern? Recurrance { get; set; }
        public RecurrenceRange? RecurrenceRange { get; set; }
    }
}
