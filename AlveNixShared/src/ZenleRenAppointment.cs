/*
 * An appointment with start and end times, text fields and attendees; the Start setter keeps End
 * from falling before Start, and IsInternal checks attendee emails against the user's domain.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace AlveNix.Shared
{
    public class ZenleRenAppointment
    {
        private DateTime _start;
        public DateTime Start
        {
            get { return _start; }
            // If the new start is after End, End becomes one hour after it; e.g. End 09:00 and
            // Start set to 10:00 gives End 11:00. Setting End on its own is not checked.
            set { _start = value; if (this.End < _start) { this.End = _start.AddHours(1); } }
        }
        public DateTime End { get; set; }
        public string? Title { get; set; }
        public string? iD { get; set; }
        public string? Location { get; set; }
        public string? Details { get; set; }
        public List<ZenleRenAttendee>? AttendeeList { get; set; }

        public bool IsInternal(string UserEmailAddress)
        {
            if (!String.IsNullOrEmpty(UserEmailAddress))
            {
                // The domain is the text after the first '@'; an address with no '@' throws here.
                string domain = UserEmailAddress.Split('@')[1];
                if (this.AttendeeList != null)
                {
                    // Internal only when every attendee email contains the domain, ignoring case;
                    // a null attendee list gives true, and an empty user email gives false.
                    if (this.AttendeeList.Where(a => a.Email.Contains(domain, StringComparison.OrdinalIgnoreCase)).Count() < this.AttendeeList.Count())
                    {
                        // Their is an external 
                        return false;

                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    return true;
                }

            }
            else
            {
                return false;
            }
            
        }

    }
}
