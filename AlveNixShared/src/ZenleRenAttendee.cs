/*
 * One appointment attendee's display name and email address, both optional.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace AlveNix.Shared
{
    public class ZenleRenAttendee
    {
        public string? DisplayName { get; set; }
        public string? Email { get; set; }
    }
}
