/*
 * Tests the shared library's in-memory logic with no server. It covers text truncation, when an
 * appointment or attendee counts as internal by e-mail domain, how an event becomes a meeting with
 * timed agenda slots, the agenda item status cycle, decision icons, and features per version. The
 * helpers build Graph models: Meeting gives a one-hour UTC event with one ordinary attendee and
 * one whose name is an address starting with /o=.
 */
using AlveNix.Shared;
using Microsoft.Graph.Models;
using Xunit;

namespace AlveNix.Tests;

public class LibraryTests
{
    private static Attendee Attendee(string name, string address, ResponseType response = ResponseType.Accepted) =>
        new Attendee { EmailAddress = new EmailAddress { Name = name, Address = address }, Status = new ResponseStatus { Response = response } };

    private static Event Meeting() => new Event
    {
        Id = "m1",
        Subject = "Review",
        Start = new DateTimeTimeZone { DateTime = "2026-12-15T09:00:00", TimeZone = "UTC" },
        End = new DateTimeTimeZone { DateTime = "2026-12-15T10:00:00", TimeZone = "UTC" },
        Body = new ItemBody { Content = "Notes from the body" },
        Attendees = [Attendee("Grace", "grace@alvenix.example.com"), Attendee("/o=Org/cn=room", "room@alvenix.example.com")],
    };

#pragma warning disable CS0618
    /// <summary>
    /// CS0618 is the obsolete-member warning, silenced only around this test because it calls
    /// truncate.
    /// </summary>
    [Fact]
    public void TruncateCutsLongTextAndKeepsShortText()
    {
        // The cut keeps the first 4 characters and appends three dots, so "HelloWorld" gives
        // "Hell...". "Hi", being no longer than 4, comes back unchanged.
        Assert.Equal("Hell...", Utilities.truncate("HelloWorld", 4));
        Assert.Equal("Hi", Utilities.truncate("Hi", 4));
    }
#pragma warning restore CS0618

    [Fact]
    public void AppointmentIsInternalOnlyWhenEveryAttendeeSharesTheDomain()
    {
        var appointment = new ZenleRenAppointment { AttendeeList = [new ZenleRenAttendee { Email = "a@alvenix.example.com" }] };
        // Internal only while every attendee shares the domain of the given address; one
        // partner.example.org attendee makes it false. An empty own address gives false, and an
        // appointment with no attendees gives true.
        Assert.True(appointment.IsInternal("me@alvenix.example.com"));
        appointment.AttendeeList.Add(new ZenleRenAttendee { Email = "b@partner.example.org" });
        Assert.False(appointment.IsInternal("me@alvenix.example.com"));
        Assert.False(appointment.IsInternal(""));
        Assert.True(new ZenleRenAppointment().IsInternal("me@alvenix.example.com"));
    }

    [Fact]
    public void AppointmentStartAfterEndMovesEndAnHourOn()
    {
        var start = new DateTime(2026, 12, 15, 10, 0, 0);
        // End is assigned first, so the Start setter sees it. A 10:00 start with End at 09:30
        // moves End to 11:00, while an End of 13:00 is kept.
        var appointment = new ZenleRenAppointment { End = start.AddMinutes(-30), Start = start };
        Assert.Equal(start.AddHours(1), appointment.End);
        appointment = new ZenleRenAppointment { End = start.AddHours(3), Start = start };
        Assert.Equal(start.AddHours(3), appointment.End);
    }

    [Fact]
    public void SendListWrapsEachAttendeeAndTellsInternalByDomain()
    {
        // With the second argument true, every wrapped attendee starts with Send set. Internal
        // compares each attendee's domain with the given address.
        var list = new AttendeeSendList([Attendee("Grace", "grace@alvenix.example.com"), Attendee("Alan", "alan@partner.example.org")], true);
        Assert.Equal(2, list.Attendees.Count);
        Assert.All(list.Attendees, a => Assert.True(a.Send));
        Assert.True(list.Attendees[0].Internal("me@alvenix.example.com"));
        Assert.False(list.Attendees[1].Internal("me@alvenix.example.com"));
    }

    /// <summary>
    /// The last case casts a plain number to the enum and expects the fallback icon help_outline.
    /// </summary>
    [Theory]
    [InlineData(MeetingDecisionStatus.Agreed, "thumb_up_alt")]
    [InlineData(MeetingDecisionStatus.Rejected, "thumb_down_alt")]
    [InlineData(MeetingDecisionStatus.Pending, "pending")]
    [InlineData(MeetingDecisionStatus.New, "priority_high")]
    [InlineData((MeetingDecisionStatus)9, "help_outline")]
    public void DecisionIconFollowsStatus(MeetingDecisionStatus status, string icon)
    {
        Assert.Equal(icon, new MeetingDecision { Status = status }.IconName);
    }

    [Fact]
    public void MeetingFromEventLeavesOutExchangeNamesAndSplitsTheAgenda()
    {
        var meeting = new ZenleRenMeeting(Meeting());
        // The attendee whose name starts with /o= is left out, and Presence is the response status
        // as text.
        Assert.Equal(["Grace"], meeting.Attendees.Select(a => a.Name));
        Assert.Equal("Accepted", meeting.Attendees[0].Presence);
        Assert.Equal("Notes from the body", meeting.Notes);
        Assert.Equal(TimeSpan.FromHours(1), meeting.Duration);

        var changes = 0;
        meeting.OnChange += () => changes++;
        var agenda = new Agenda();
        agenda.Items.Add(new AgendaItem { Title = "Intro", Percentage = 25 });
        agenda.Items.Add(new AgendaItem { Title = "Plan", Percentage = 75 });
        meeting.SetAgenda(agenda);
        Assert.Equal(1, changes);
        var (intro, plan) = (meeting.MeetingAgenda[0], meeting.MeetingAgenda[1]);
        // Each slot lasts its percentage of the meeting and starts where the previous one ended.
        // In this 60 minute meeting, 25 gives 09:00 to 09:15 and 75 gives 09:15 to 10:00.
        Assert.Equal(TimeSpan.FromMinutes(15), intro.Duration);
        Assert.Equal(meeting.StartDate, intro.estStartTime);
        Assert.Equal(meeting.StartDate.AddMinutes(15), intro.estEndTime);
        Assert.Equal(meeting.StartDate.AddMinutes(15), plan.estStartTime);
        Assert.Equal(meeting.StartDate.AddMinutes(60), plan.estEndTime);

        meeting.AddNote("Decided", "Ada");
        Assert.Equal(("Decided", "Ada"), (meeting.AdditionalNotes[0].Contents, meeting.AdditionalNotes[0].User));
        meeting.Notify();
        // AddNote raised no change: the count goes from 1, set by SetAgenda, to 2 only through
        // Notify.
        Assert.Equal(2, changes);
    }

    [Fact]
    public void AgendaItemStartThenEndCompletesIt()
    {
        var item = new MeetingAgendaItems();
        item.Start();
        Assert.Equal(AgendaItemStatus.Started, item.status);
        item.End();
        Assert.Equal(AgendaItemStatus.Completed, item.status);
        Assert.True(item.isCompleted);
        Assert.True(item.actualEndTime >= item.actualStartTime);
    }

    [Fact]
    public void AgendaItemFromItsMeetingShareHasItsSlot()
    {
        var start = new DateTime(2026, 12, 15, 9, 0, 0);
        // The arguments are the meeting length, the meeting start, the share used before this item
        // and this item's share. Here 50 of 2 hours is one hour, starting 25 in, which runs from
        // 09:30 to 10:30.
        var item = new MeetingAgendaItems(new AgendaItem { Title = "Plan" }, TimeSpan.FromHours(2), start, 25, 50);
        Assert.Equal(("Plan", 50m), (item.Title, item.Percentage));
        Assert.Equal(TimeSpan.FromHours(1), item.Duration);
        Assert.Equal(start.AddMinutes(30), item.estStartTime);
        Assert.Equal(start.AddMinutes(90), item.estEndTime);
    }

    [Fact]
    public void AgendaItemTurnsOverdueOnlyPastItsPlannedSlot()
    {
        var now = DateTime.Now.ToUniversalTime();
        var item = new MeetingAgendaItems { estStartTime = now, estEndTime = now.AddMinutes(10) };
        item.Start();
        item.Update();
        Assert.Equal(AgendaItemStatus.Started, item.status);
        // Right after Start the item stays Started. Moving the actual start 11 minutes back makes
        // its running time pass the 10 minute planned slot, so Update turns it Overdue.
        item.actualStartTime = now.AddMinutes(-11);
        item.Update();
        Assert.Equal(AgendaItemStatus.Overdue, item.status);
    }

    [Fact]
    public void ConfigurationVersionsStartFromTheDefaults()
    {
        // A released version number turns on action items, projects and meetings but not
        // organizations or administration. "Beta" turns on calendar and dashboard instead.
        var released = new AppConfiguration("1.2.104");
        Assert.True(released.ActionItems && released.Projects && released.Meetings);
        Assert.False(released.Organizations || released.Administration);
        var beta = new AppConfiguration("Beta");
        Assert.True(beta.Calendar && beta.Dashboard);
        Assert.False(beta.ActionItems || beta.Projects || beta.Meetings);

        // Configuration differs from AppConfiguration: a version number also turns organizations
        // on. Its beta case is checked with lowercase "beta".
        Assert.True(new Configuration("1.2.104").Organizations);
        var betaConfiguration = new Configuration("beta");
        Assert.True(betaConfiguration.Calendar && betaConfiguration.Dashboard);
        Assert.False(betaConfiguration.Organizations || betaConfiguration.Agendas);
    }
}
