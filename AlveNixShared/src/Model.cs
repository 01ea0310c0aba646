/*
 * Defines a meeting model made of free-text notes and an agenda whose items carry an order, title,
 * owner, completion flag and duration, plus a status enum for agenda items.
 */
using System.Collections.Generic;

namespace AlveNix.Shared
{

        public class MF_MeetingModel
        {
            public MF_Agenda Agenda { get; set; }
            public string MeetingNotes { get; set; }
            public MF_MeetingModel()
            {
                
                // Both the agenda and its item list are created here, so a new model can take
                // items at once without null checks.
                this.Agenda = new MF_Agenda();
                this.Agenda.Items = new List<MF_AgendaItem>();
                
            }
    }


        public class MF_Agenda
        {
            public int Id { get; set; }
            public string Title { get; set; }
            public List<MF_AgendaItem> Items { get; set; }
        }

        public class MF_AgendaItem
        {
            /// <summary>
            /// Order of processing
            /// </summary>
            public int Order { get; set; }
            /// <summary>
            /// Agenda Item Title
            /// </summary>
            public string Title { get; set; }
            /// <summary>
            /// Owner of the agenda item (will be assigned action after meeting closes)
            /// </summary>
            public string Owner { get; set; }
            public bool Complete { get; set; }
            public int Duration { get; set; }
        }

    public enum AgendaItemStatus
    {
        Pending = 0,
        Started = 1,
        Completed = 2,
        Overdue = 3
    }


}
