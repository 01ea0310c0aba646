/*
 * Holds lists of Planner plans and calendar events, each beside a DateTime field named for its
 * last update.
 */
namespace AlveNix.Shared
{
    using Microsoft.Graph;
    using Microsoft.Graph.Models;
    using System;
    using System.Collections.Generic;

    public class AlveNixObjects
    {
        public List<PlannerPlan> Plans { get; set; }
        public DateTime lastPlanUpdate { get; set; }
        public List<Event> Meetings { get; set; }
        public DateTime lastMeetingUpdate { get; set; }

        public AlveNixObjects()
        {
            // Only Plans is initialised here; Meetings stays null until something assigns it.
            Plans = new List<PlannerPlan>();
        }
    }
}
