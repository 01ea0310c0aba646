using Microsoft.Graph;
using Microsoft.Graph.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;


namespace AlveNix.Shared
{
    /// <summary>
    /// The members a meeting exposes for its stored state, agenda, notes and change notification.
    /// </summary>
    public interface IMeeting
    {
        #region Storage Properties

        MeetingStatus Status { get; set; }

        DateTime StartDate { get; set; }
        DateTime EndDate { get; set; }
        string Name { get; set; }
        bool BinderFinalized { get; set; }
        bool descriptionUpdated { get; set; }
        string binderdocId { get; set; }
        string MeetingFolderId { get; set; }
        TimeSpan Duration { get; set; }
        /// <summary>
        /// Notes is read-only through this interface, while ZenleRenMeeting adds a setter.
        /// </summary>
        string Notes { get;  }
       
        PlannerPlan Project { get; set; }

        List<MeetingNotesItem> AdditionalNotes { get; set; }
        List<MeetingAgendaItems> MeetingAgenda { get; set; }


        List<ZenleRenTask> ActionItems { get; set; }
        event Action OnChange;
        List<MeetingDecision>? Decisions { get; set; }

        List<MeetingAttendee>? Attendees { get; set; }
        string FunctionsGuid { get; set; }

        void Notify();
        Task ReloadAsync(GraphServiceClient _graph);

        public void AddNote(string Content, string userName);

       

        public void SetAgenda(Agenda myAgenda);

        string RemainingTime { get; set; }
        Event? graphMeeting { get; }
        string meetingId { get; set; }
        string GuestURL { get; set; }

        Recipient Organizer { get; set; }
        /// <summary>
        /// Version is read-only here, while ZenleRenMeeting's is settable.
        /// </summary>
        int Version { get; }

        int CurrentAgendaItem { get; set; }

        bool NotesMinimized { get; set; }
        System.DateTime ActualStart { get; set; }
        System.DateTime ActualEnd { get; set; }
        #endregion

    }
    /// <summary>
    /// NotStarted is 0, so a default value means the meeting has not started.
    /// </summary>
    public enum MeetingStatus
    {
        /// <summary>
        /// Default Value
        /// </summary>
        NotStarted = 0,
        /// <summary>
        /// Meeting has started
        /// </summary>
        Running = 1,
        /// <summary>
        /// Any items on the timer are paused
        /// </summary>
        Paused = 2,
        /// <summary>
        /// The meeting has officially ended
        /// </summary>
        Ended = 3
    }
    /// <summary>
    /// Agreed is 0, so a decision with a default status reads as Agreed, not New.
    /// </summary>
    public enum MeetingDecisionStatus
    {
        Agreed = 0,
        Rejected = 1,
        Pending = 2,
        New = 3
    }



}
