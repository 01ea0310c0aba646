// Runs the shared library's Graph calls, in order, against the Graph base URL given as the first
// argument (by default the stand-in's), for the event given as the second, and prints one line
// for what each call returned.
using AlveNix.Shared;
using Microsoft.Graph;
using Microsoft.Kiota.Abstractions.Authentication;

// With no arguments, the example uses this local address and this event id.
var baseUrl = args.Length > 0 ? args[0] : "http://127.0.0.1:5100/v1.0";
var eventId = args.Length > 1 ? args[1] : "event-kickoff";
var http = new HttpClient();
// AnonymousAuthenticationProvider adds no credentials, so requests go out without an Authorization
// header.
var graph = new GraphServiceClient(http, new AnonymousAuthenticationProvider(), baseUrl);

var user = new ZenleRenUser();
await user.PopulateAsync(graph);
Console.WriteLine($"User: {user.DisplayName} <{user.Email}>, {user.JobTitle}, {user.Location}, {user.Phone}, domain {user.domain}");

var actionItems = new ZenleRenActionItems();
await actionItems.LoadItemsAsync(graph);
Console.WriteLine($"Action items loaded: {actionItems.ActionItems.Count}");
// First throws when every loaded item is already completed, so the run needs at least one open
// action item.
var task = actionItems.ActionItems.First(t => !t.Completed);
await actionItems.CompleteItemAsync(graph, task);
Console.WriteLine($"Completed: {task.title} ({task.type}), Completed = {task.Completed}");

var meeting = new ZenleRenMeeting(await graph.Me.Events[eventId].GetAsync());
Console.WriteLine($"Meeting: {meeting.Name}, {meeting.StartDate:g}, {meeting.Duration}, {meeting.Attendees.Count} attendees");
var agenda = new Agenda { Name = "Kick-off" };
agenda.Items.Add(new AgendaItem { Title = "Goals", Percentage = 40 });
agenda.Items.Add(new AgendaItem { Title = "Plan", Percentage = 60 });
// Item times come from the meeting's start and length. In a 90 minute meeting, Goals at 40 covers
// the first 36 minutes and Plan at 60 the next 54.
meeting.SetAgenda(agenda);
Console.WriteLine("Agenda: " + string.Join(", ", meeting.MeetingAgenda.Select(i => $"{i.Title} {i.estStartTime:t}-{i.estEndTime:t}")));
meeting.AddNote("Budget approved", user.DisplayName);
Console.WriteLine($"Notes added: {meeting.AdditionalNotes.Count}");

// The summary goes to the event's first attendee only, and indexing fails if the event has none.
var attendee = meeting.graphMeeting.Attendees[0];
await MeetingSummary.SendMeetingSummary(meeting, graph, attendee);
Console.WriteLine($"Summary mailed to {attendee.EmailAddress.Address}");

var agendas = new O365Agendas();
await agendas.Setup(graph, http);
Console.WriteLine($"Agendas found: {agendas.AgendaCount}");
// Agendas are matched by name, so a second run updates the stored Kick-off agenda instead of
// adding one with the same name, which the tests show is rejected.
var stored = agendas.Agendas.FirstOrDefault(a => a.Name == agenda.Name);
if (stored == null)
{
    await agendas.AddAsync(agenda);
    Console.WriteLine($"Agenda added: {agenda.Name}.agenda, {agendas.Agendas.Count} listed");
}
else
{
    // Only the items are copied, and the stored agenda keeps its own name and other fields.
    stored.Items = agenda.Items;
    await agendas.UpdateAsync(stored);
    Console.WriteLine($"Agenda updated: {stored.Name}.agenda, {agendas.Agendas.Count} listed");
}
