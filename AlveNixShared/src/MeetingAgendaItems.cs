/*
 * Plans and tracks one agenda item within a running meeting. The parameterized constructor places
 * the item on the meeting timeline from two percentages. Start, End and Update then record actual
 * times in UTC and move status to Started, Overdue or Completed.
 */
using System;

namespace AlveNix.Shared;
public class MeetingAgendaItems
{
    public MeetingAgendaItems(AgendaItem thisitem, TimeSpan meetingDuration, DateTime meetingStartTime, long percentageused, long percentage)
    {
        Title = thisitem.Title;
        Percentage = percentage;
        // Decimal math keeps 25/100 from becoming integer zero, so a 60-minute meeting at
        // percentage 25 gives 15 minutes.
        Duration = new TimeSpan((long)((decimal)meetingDuration.Ticks * ((decimal)percentage / 100)));
        // percentageused is the share taken by earlier items, so with 40 used in a 60-minute
        // meeting this item runs from minute 24 to minute 39.
        estStartTime = meetingStartTime + new TimeSpan((long)((decimal)meetingDuration.Ticks * ((decimal)percentageused / 100)));
        estEndTime = estStartTime + Duration;
    }

    public bool editing { get; set; }

    public MeetingAgendaItems()
    {
        
    }
    public bool isCompleted { get; set; }
    public string Title { get; set; }
    public decimal Percentage { get; set; }
    public TimeSpan Duration { get; set; }
    public DateTime estStartTime { get; set; }
    public DateTime estEndTime { get; set; } 
    public DateTime actualStartTime { get; set; }
    public DateTime actualEndTime { get; set; }
    public AgendaItemStatus status { get; set; }
    public void Start() 
    {
        status = AgendaItemStatus.Started;
        actualStartTime = DateTime.Now.ToUniversalTime();
    }
    public void End()
    {
        status = AgendaItemStatus.Completed;
        // Duration switches from the planned slot to the actual elapsed time, so Start must have
        // run first to set actualStartTime.
        Duration = DateTime.Now.ToUniversalTime() - actualStartTime;
        actualEndTime = DateTime.Now.ToUniversalTime();
        isCompleted = true;
    }
    /// <summary>
    /// Refreshes Duration only while the item is Started or Overdue; a Completed item keeps the
    /// Duration set by End. The item turns Overdue once Duration exceeds its planned slot.
    /// </summary>
    public void Update()
    {
        if (status == AgendaItemStatus.Started || status == AgendaItemStatus.Overdue)
        {
            Duration = DateTime.Now.ToUniversalTime() - actualStartTime;
            if (Duration  > (estEndTime - estStartTime))
            {
                status = AgendaItemStatus.Overdue;
            }
        }
    }

}
