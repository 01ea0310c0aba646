/*
 * Records one decision made in a meeting, with its dates, title, description and status, and maps
 * that status to an icon name for display.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace AlveNix.Shared
{
    public class MeetingDecision
    {
        public DateTime DecisionDate { get; set; }
        public DateTime ModifiedDate { get; set; }
        public string? Title { get; set; }
        public string? Description { get; set; }
        public MeetingDecisionStatus Status { get; set; }
        public string? IconName
        {
            get
            {
                // Starts from a fallback icon name, which is returned for any status value outside
                // the four named cases, such as an integer cast to the enum; each named status
                // replaces it.
                string value = "help_outline";
                switch (this.Status)
                {
                    case MeetingDecisionStatus.Agreed:
                        value = "thumb_up_alt";
                        break;
                    case MeetingDecisionStatus.New:
                        value = "priority_high";
                        break;
                    case MeetingDecisionStatus.Pending:
                        value = "pending";
                        break;
                    case MeetingDecisionStatus.Rejected:
                        value = "thumb_down_alt";
                        break;
                }
                return value;


            }

        }
    }
    
}
