/*
 * Plain record of one meeting attendee's name, email and response text, all optional.
 */
using System.Runtime.CompilerServices;


namespace AlveNix.Shared
{
    public class MeetingAttendee
    {
        public string? Name { get; set; }
        public string? Presence { get; set; }
        public string? Email { get; set; }
        
        
    }
}
