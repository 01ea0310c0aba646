/*
 * Holds one on/off flag per application area. The parameterless constructor enables all eleven;
 * the version constructor chains to it and, for beta, disables all but Calendar and Dashboard.
 */
using System;

namespace AlveNix.Shared
{
    public class Configuration
    {
        public Configuration()
        {
            ActionItems = true;
            ActiveMeeting = true;
            Agendas = true;
            Calendar = true;
            Dashboard = true;
            Meetings = true;
            Organizations = true;
            Partners = true;
            Teams = true;
            Projects = true;
            Administration = true;
        }

        /// <summary>
        /// Starts from the parameterless constructor, which turns all on; any version other than
        /// "beta" keeps that. A null version throws on ToLower.
        /// </summary>
        public Configuration(string version) : this()
        {
            // ToLower makes the match case-insensitive, so "Beta" or "BETA" also selects the
            // reduced set.
            if (version.ToLower() == "beta")
            {
                ActionItems = false;
                ActiveMeeting = false;
                Agendas = false;
                // Calendar and Dashboard are set true again, as already set by the chained
                // constructor, leaving them the only areas on in beta.
                Calendar = true;
                Dashboard = true;
                Meetings = false;
                Organizations = false;
                Partners = false;
                Teams = false;
                Projects = false;
                Administration = false;
            }
        }

        /// <summary>
        /// Public setters let callers change any flag after either preset.
        /// </summary>
        public bool ActionItems { get; set;  }
        public bool ActiveMeeting { get; set; }
        public bool Agendas { get; set; }
        public bool Calendar { get; set; }
        public bool Dashboard { get; set; }
        public bool Meetings { get; set; }
        public bool Organizations { get; set; }
        public bool Partners { get; set; }
        public bool Teams { get; set; }
        public bool Projects { get; set; }

        public bool Administration { get; set; }
    }
}
