/*
 * Holds on/off flags for the app's feature areas, two behaviour switches and a calendar state
 * string. The parameterless constructor turns every area on except Organizations, Partners, Teams
 * and Administration. The version constructor applies those defaults first and may then narrow
 * them.
 */
using System;

namespace AlveNix.Shared
{
    public class AppConfiguration
    {
        public bool ActionItems { get; set; }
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
        /// <summary>
        /// These two initializers run before either constructor body, and no constructor changes
        /// them, so both stay true in every configuration, beta included.
        /// </summary>
        public bool MeetingNotesChatMode { get; set; } = true;
        public bool AddActionItemsToMeetingAutomatically { get; set; } = true;
        public AppConfiguration()
        {
            ActionItems = true;
            ActiveMeeting = true;
            Agendas = true;
            Calendar = true;
            Dashboard = true;
            Meetings = true;
            Organizations = false;
            Partners = false;
            Teams = false;
            Projects = true;    
            Administration = false;
        }
        /// <summary>
        /// Neither constructor sets CalendarState, so it stays null until assigned.
        /// </summary>
        public string? CalendarState { get; set; }
        /// <summary>
        /// Starts from the parameterless defaults. Only "beta", in any casing, changes anything, and
        /// it leaves just Calendar and Dashboard on.
        /// </summary>
        public AppConfiguration(string version) : this()
        {
            // A null version throws here before any flag changes.
            if (version.ToLower() == "beta")
            {
                ActionItems = false;
                ActiveMeeting = false;
                Agendas = false;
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
    }
}
