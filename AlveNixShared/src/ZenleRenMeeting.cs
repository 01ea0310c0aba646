/*
 * Implements IMeeting as a meeting built from a Microsoft Graph calendar event, holding its times,
 * attendees, notes, agenda, decisions and action items. The event constructor copies fields from
 * the event and filters attendees; ReloadAsync fetches the event again by meetingId to refresh
 * attendees and notes. SetAgenda turns percentage-based agenda items into timed slots laid end to
 * end from StartDate, and it and Notify raise OnChange so listeners can refresh. The parameterless
 * constructor only creates ActionItems, so other lists can stay null, which AddNote handles for
 * AdditionalNotes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Graph;
using Microsoft.Graph.Models;

namespace AlveNix.Shared
{
    public class ZenleRenMeeting : IMeeting
    {
        /// <summary>
        /// Backing field for Notes; filled from the event body by the event constructor and by
        /// ReloadAsync.
        /// </summary>
        private string _notes;


        // PROPERTIES THAT NEED TO BE SAVED BY USER

        #region Storage Properties

        public int Version { get; set; }

        // Meeting 
        public Microsoft.Graph.Models.Recipient Organizer { get; set; }
        public int CurrentAgendaItem { get; set; }
        public MeetingStatus Status { get; set; }
        public string meetingId { get; set; }
        

       

       
        public DateTime StartDate { get; set; }
        public DateTime ActualStart { get; set; }
        public DateTime ActualEnd { get; set; }
       
        public string? MeetingFolderId { get; set; }
       
        public DateTime EndDate { get; set; }
        public TimeSpan Duration { get; set; }
        public string? Name { get; set; }
        public string? RemainingTime { get; set; }

        public string Notes
        {
            get
            {
                return this._notes;
            }
            set
            {
                this._notes = value; 
            }
        }
        public List<MeetingAgendaItems>? MeetingAgenda { get; set; }
        public List<MeetingDecision>? Decisions { get; set; }
        public List<ZenleRenTask>? ActionItems { get; set; }

        public PlannerPlan? Project { get; set; }
        public List<ZenleRenTask>? ParkingLot { get; set; }
        
        public string GuestURL {get; set;}

        /// <summary>
        /// Get-only, so only the event constructor sets it; a meeting built without an event keeps
        /// it null.
        /// </summary>
        public Microsoft.Graph.Models.Event? graphMeeting { get;  }

        

       
        

        public List<MeetingNotesItem> AdditionalNotes { get; set; }
        #endregion
        #region Local Properties
        public bool NotesMinimized { get; set; } = true;
        /// <summary>
        /// Leaves every list except ActionItems null, including AdditionalNotes, Attendees,
        /// Decisions and MeetingAgenda.
        /// </summary>
        public ZenleRenMeeting()
        {
            this.ActionItems = new List<ZenleRenTask>();
            
        }

        public ZenleRenMeeting(Microsoft.Graph.Models.Event thisMeeting)
        {
            this.Version = 1;
            // The event's start and end strings are parsed, then ToLocalTime treats a value parsed
            // with no zone as UTC; DateTime.Parse throws if a string is missing or unreadable.
            this.StartDate = DateTime.Parse(thisMeeting.Start.DateTime).ToLocalTime();
            this.EndDate = DateTime.Parse(thisMeeting.End.DateTime).ToLocalTime();
            this.Name = thisMeeting.Subject;
            this.graphMeeting = thisMeeting;
            this.Organizer = thisMeeting.Organizer;
            this.meetingId = thisMeeting.Id;
            // Duration comes from the local times; e.g. 10:00 to 11:30 gives 1 hour 30 minutes,
            // which SetAgenda later splits by percentage.
            this.Duration = this.EndDate - this.StartDate;
            this._notes = thisMeeting.Body.Content;
            this.AdditionalNotes =  new List<MeetingNotesItem>();
            this.Status = MeetingStatus.NotStarted;
            
            this.ActionItems = new List<ZenleRenTask>();
            
            this.Attendees = new List<MeetingAttendee>();
            this.Decisions = new List<MeetingDecision>();

            // Attendees whose display name contains "/o=" are skipped; the rest keep their
            // address, name and response as text.
            foreach (Microsoft.Graph.Models.Attendee att in thisMeeting.Attendees)
            {
                if (!att.EmailAddress.Name.Contains("/o=")) 
                {
                    this.Attendees.Add(new MeetingAttendee()
                    {
                        Email = att.EmailAddress.Address,
                        Name = att.EmailAddress.Name,
                        Presence = att.Status.Response.ToString()
                    });
                }
                
            }
            System.Console.WriteLine("Created New Meeting Object");
        }

        
        public List<MeetingAttendee>? Attendees { get; set; }
        public string? FunctionsGuid {get; set;}

        public event Action? OnChange;
        public bool descriptionUpdated { get; set; }
        public string? binderdocId { get; set; }
        public bool BinderFinalized { get; set; }
        #endregion

        

        /// <summary>
        /// Raises OnChange only when at least one handler is attached.
        /// </summary>
        private void NotifyStateChanged() => this.OnChange?.Invoke();

        public async Task ReloadAsync(Microsoft.Graph.GraphServiceClient _graph)
        {
            // The attendee list is replaced only when the fetched event has attendees, while Notes
            // is always overwritten by the fetched body.
            var tempmeeting = await _graph.Me.Events[this.meetingId].GetAsync();
            if (tempmeeting.Attendees != null)
            {
                int count = 0;
                // A new list is built rather than the old one cleared, so code still holding the
                // previous list keeps its old contents.
                this.Attendees = new List<MeetingAttendee>();
                foreach (Microsoft.Graph.Models.Attendee att in tempmeeting.Attendees)
                {
                    System.Console.WriteLine(att.EmailAddress.Name);
                    count++;
                    this.Attendees.Add(new MeetingAttendee()
                    {
                        Email = att.EmailAddress.Address,
                        Name = att.EmailAddress.Name,
                        Presence = att.Status.Response.ToString()
                    });


                }

                System.Console.WriteLine("Reloaded Meeting Object - Added " + count + " Attendees");
            }
            this.Notes = tempmeeting.Body.Content; 


        }

        
       public void AddNote(string Content, string userName)
        {
            // AdditionalNotes is null for meetings made with the parameterless constructor, so it
            // is created on first use.
            if (this.AdditionalNotes == null)
            {
                this.AdditionalNotes = new List<MeetingNotesItem>();
                
            }
            MeetingNotesItem newitem = new MeetingNotesItem()
            {
                DateRaised = DateTime.Now.ToUniversalTime(),
                Contents = Content,
                User = userName
            };
            this.AdditionalNotes.Add(newitem);
            System.Console.WriteLine("There are " + this.AdditionalNotes.Count + " Notes");
        }
        public void SetAgenda(Agenda myAgenda)
        {
            // Each call replaces the whole agenda; starttime adds up item lengths in ticks so each
            // item begins where the one before ended.
            this.MeetingAgenda = new List<MeetingAgendaItems>();
            long starttime = 0;
            foreach (AgendaItem item in myAgenda.Items)
            {   
                MeetingAgendaItems myitem = new MeetingAgendaItems();
                try {
                    myitem.actualStartTime = DateTime.Now.ToUniversalTime();
                    myitem.Title = item.Title;
                    myitem.isCompleted = false;
                    // Item length is Duration scaled by Percentage/100; if the first item comes
                    // out at 15 minutes, the second is estimated to start at StartDate plus 15
                    // minutes.
                    myitem.Duration = new TimeSpan((long)((decimal)this.Duration.Ticks * (item.Percentage/100)));
                    
                    myitem.estStartTime = this.StartDate + new TimeSpan(starttime);
                    myitem.estEndTime = myitem.estStartTime + myitem.Duration;
                    starttime = starttime + myitem.Duration.Ticks;
                    myitem.Percentage = item.Percentage;
                    
                    

                }
                catch
                {
                    // If a timing step throws, the item is still added: title, start stamp and
                    // incomplete flag are set again, any timing fields not yet reached stay at
                    // defaults, and starttime may not advance.
                    myitem.actualStartTime = DateTime.Now.ToUniversalTime();
                    myitem.Title = item.Title;
                    myitem.isCompleted = false;
                }
                
                this.MeetingAgenda.Add(myitem);
                
            }
            // Listeners are told once, after the whole agenda is built.
            this.NotifyStateChanged();
        }
        /// <summary>
        /// Lets outside code raise OnChange after changing the meeting's properties directly.
        /// </summary>
        public void Notify()
        {
            System.Console.WriteLine("Notify Hit!");
            this.NotifyStateChanged();
        }

        public void UpdateDescription()
        {
        }



    }

}
