/*
 * Runs the shared library's Graph calls against a local server started per test. Each test checks
 * both what the library objects report and the JSON the server holds afterward. The helpers read
 * drive items straight from the server's store: Children picks the items whose parentReference id
 * matches a folder id. Names, Id and Text build on Children to list names, find one item's id, and
 * decode a file's stored bytes as UTF-8.
 */
using System.Text;
using System.Text.Json.Nodes;
using AlveNix.Shared;
using Microsoft.Graph.Models;
using Xunit;

namespace AlveNix.Tests;

/// <summary>
/// The shared library's Graph calls, each against a fresh stand-in.
/// </summary>
public class GraphCallTests
{
    /// <summary>
    /// A missing parentReference or id casts to a null string, so such items never match a folder
    /// id. Results keep the store's insertion order, which the Names assertions rely on.
    /// </summary>
    private static IEnumerable<JsonNode> Children(StandInServer standIn, string parentId) =>
        standIn.Store.Array("driveItems").Where(i => (string)i["parentReference"]?["id"] == parentId);

    private static string[] Names(StandInServer standIn, string parentId) =>
        Children(standIn, parentId).Select(i => (string)i["name"]).ToArray();

    /// <summary>
    /// Single throws when the folder holds no item of that name or more than one, so each lookup
    /// also checks that the name is unique.
    /// </summary>
    private static string Id(StandInServer standIn, string parentId, string name) =>
        (string)Children(standIn, parentId).Single(i => (string)i["name"] == name)["id"];

    private static string Text(StandInServer standIn, string parentId, string name) =>
        Encoding.UTF8.GetString(standIn.Store.Content[Id(standIn, parentId, name)]);

    [Fact]
    public async Task AgendasAreKeptAsFilesInTheDrive()
    {
        await using var standIn = await StandInServer.StartAsync();
        var agendas = new O365Agendas();
        await agendas.Setup(standIn.Graph, standIn.Http);
        // On an empty drive, the first Setup is expected to create alveNix under the root and
        // Agendas inside it, and to find no agendas.
        Assert.Equal(["alveNix"], Names(standIn, "root"));
        var alveNixId = Id(standIn, "root", "alveNix");
        Assert.Equal(["Agendas"], Names(standIn, alveNixId));
        var folderId = Id(standIn, alveNixId, "Agendas");
        Assert.Empty(agendas.Agendas);

        var weekly = new Agenda { Name = "Weekly", Description = "First" };
        await agendas.AddAsync(weekly);
        // Each agenda is expected as a file named after the agenda plus .agenda. The file holds
        // its description as a quoted string, and UpdateAsync rewrites that content.
        Assert.Contains("\"First\"", Text(standIn, folderId, "Weekly.agenda"));
        weekly.Description = "Second";
        await agendas.UpdateAsync(weekly);
        Assert.Contains("\"Second\"", Text(standIn, folderId, "Weekly.agenda"));
        await agendas.AddAsync(new Agenda { Name = "Daily" });
        // A second agenda with the same name must fail, and the next line checks that the failed
        // add left the list at two.
        await Assert.ThrowsAnyAsync<Exception>(() => agendas.AddAsync(new Agenda { Name = "Daily", Description = "Again" }));
        Assert.Equal(["Weekly", "Daily"], agendas.Agendas.Select(a => a.Name));
        // A subfolder and a plain file are added directly through the client, so the next Setup
        // must skip both and still count 2.
        var folder = standIn.Graph.Drives["drive-ada"].Items[folderId];
        await folder.Children.PostAsync(new DriveItem { Name = "Archive", Folder = new Folder() });
        await folder.Children.PostAsync(new DriveItem { Name = "notes.txt", File = new FileObject() });

        var again = new O365Agendas();
        await again.Setup(standIn.Graph, standIn.Http);
        Assert.Equal(2, again.AgendaCount);
        var read = again.Agendas.Single(a => a.Name == "Weekly");
        Assert.Equal("Second", read.Description);

        read.Name = "Monthly";
        await again.UpdateAsync(read);
        // The rename must patch the existing file rather than add one. The folder still lists four
        // entries in creation order, with Monthly.agenda where Weekly.agenda was.
        Assert.Equal(["Monthly.agenda", "Daily.agenda", "Archive", "notes.txt"], Names(standIn, folderId));
        var third = new O365Agendas();
        await third.Setup(standIn.Graph, standIn.Http);
        var renamed = third.Agendas.Single(a => a.Name == "Monthly");
        // After a fresh Setup, PreviousName equals the current name, and the update that follows
        // must still write to Monthly.agenda.
        Assert.Equal("Monthly", renamed.PreviousName);
        renamed.Description = "Third";
        await third.UpdateAsync(renamed);
        Assert.Contains("\"Third\"", Text(standIn, folderId, "Monthly.agenda"));

        await third.DeleteAsync(renamed);
        Assert.Equal(["Daily.agenda", "Archive", "notes.txt"], Names(standIn, folderId));
        Assert.Equal(["Daily"], third.Agendas.Select(a => a.Name));

        // Once the Agendas folder it was set up with is deleted on the server, the next update is
        // expected to throw.
        await folder.DeleteAsync();
        await Assert.ThrowsAnyAsync<Exception>(() => third.UpdateAsync(third.Agendas[0]));
    }

    [Fact]
    public async Task ActionItemsLoadOnceAndCompleteInGraph()
    {
        await using var standIn = await StandInServer.StartAsync();
        var items = new ZenleRenActionItems();
        await items.LoadItemsAsync(standIn.Graph);
        // Loading twice must not duplicate items. The six items come to-do tasks first, then
        // Planner tasks.
        await items.LoadItemsAsync(standIn.Graph);
        Assert.Equal(["todo-budget", "todo-room", "todo-minutes", "task-sitemap", "task-hosting", "task-stories"], items.ActionItems.Select(t => t.id));
        Assert.Equal("Follow-ups", items.ActionItems.Single(t => t.id == "todo-minutes").listDisplayName);
        Assert.True(items.ActionItems.Single(t => t.id == "todo-room").Completed);
        Assert.True(items.ActionItems.Single(t => t.id == "task-hosting").Completed);

        var planner = items.ActionItems.Single(t => t.id == "task-sitemap");
        await items.CompleteItemAsync(standIn.Graph, planner);
        // A Planner task is completed through percentComplete: 100 on the server and on the
        // wrapper, then 0 again after uncompleting.
        Assert.Equal(100, (int)standIn.Find("task-sitemap", "tasks")["percentComplete"]);
        Assert.True(planner.Completed);
        Assert.Equal(100, planner.percentComplete);
        await items.UnCompleteItemAsync(standIn.Graph, planner);
        Assert.Equal(0, (int)standIn.Find("task-sitemap", "tasks")["percentComplete"]);
        Assert.False(planner.Completed);

        var todo = items.ActionItems.Single(t => t.id == "todo-budget");
        await items.CompleteItemAsync(standIn.Graph, todo);
        // A to-do task is completed through its status instead. The server holds "completed" and
        // the wrapper shows Completed, and uncompleting writes "notStarted".
        Assert.Equal("completed", (string)standIn.Find("todo-budget", "todoTasks", "list-tasks")["status"]);
        Assert.Equal(("Completed", true), (todo.taskStatus, todo.Completed));
        await items.UnCompleteItemAsync(standIn.Graph, todo);
        Assert.Equal("notStarted", (string)standIn.Find("todo-budget", "todoTasks", "list-tasks")["status"]);
        Assert.False(todo.Completed);
        Assert.Equal(6, items.ActionItems.Count);
    }

    [Fact]
    public async Task TaskSaveSendsTheWrappedTask()
    {
        await using var standIn = await StandInServer.StartAsync();
        await new ZenleRenTask(new PlannerTask { Id = "task-homepage", Title = "Design the landing page" }).SaveAsync(standIn.Graph);
        Assert.Equal("Design the landing page", (string)standIn.Find("task-homepage", "tasks")["title"]);

        var list = new TodoTaskList { Id = "list-followups", DisplayName = "Follow-ups" };
        var todo = new TodoTask { Id = "todo-minutes", Title = "Share the notes", Body = new ItemBody(), Importance = Importance.Low };
        // A to-do task is wrapped together with its list, because the server keeps to-do tasks per
        // list id. Saving must write into list-followups.
        await new ZenleRenTask(todo, list).SaveAsync(standIn.Graph);
        Assert.Equal("Share the notes", (string)standIn.Find("todo-minutes", "todoTasks", "list-followups")["title"]);

        // An id the server does not hold gets a 404 reply, which must surface as an exception.
        await Assert.ThrowsAnyAsync<Exception>(() => new ZenleRenTask(new PlannerTask { Id = "missing" }).SaveAsync(standIn.Graph));
    }

    [Fact]
    public async Task MeetingIsBuiltFromItsEventAndReloaded()
    {
        await using var standIn = await StandInServer.StartAsync();
        var meeting = new ZenleRenMeeting(await standIn.Graph.Me.Events["event-kickoff"].GetAsync());
        Assert.Equal("Website relaunch kick-off", meeting.Name);
        Assert.Equal(TimeSpan.FromMinutes(90), meeting.Duration);
        Assert.Equal(["Grace Hopper", "Alan Turing"], meeting.Attendees.Select(a => a.Name));
        Assert.Equal("ada.lovelace@alvenix.example.com", meeting.Organizer.EmailAddress.Address);

        var stored = standIn.Find("event-kickoff", "events");
        // The stored event is edited on the server directly, so only ReloadAsync can make the
        // meeting see the new body and the removed attendee.
        stored["body"]["content"] = "Changed";
        stored["attendees"].AsArray().RemoveAt(0);
        await meeting.ReloadAsync(standIn.Graph);
        Assert.Equal("Changed", meeting.Notes);
        Assert.Equal(2, meeting.Attendees.Count);
        Assert.Equal("Alan Turing", meeting.Attendees[0].Name);
    }

    [Fact]
    public async Task SummaryIsMailedToTheOneAttendee()
    {
        await using var standIn = await StandInServer.StartAsync();
        var meeting = new ZenleRenMeeting(await standIn.Graph.Me.Events["event-kickoff"].GetAsync());
        var agenda = new Agenda();
        agenda.Items.Add(new AgendaItem { Title = "Scope", Percentage = 100 });
        meeting.SetAgenda(agenda);
        meeting.Decisions.Add(new MeetingDecision { Title = "Go live in March" });
        meeting.ActionItems.Add(new ZenleRenTask { title = "Send the slides" });

        await MeetingSummary.SendMeetingSummary(meeting, standIn.Graph, meeting.graphMeeting.Attendees[1]);

        // Assert.Single fails unless exactly one mail was stored.
        var message = Assert.Single(standIn.Store.Array("mails"))["message"];
        Assert.Equal(["alan.turing@partner.example.org"], message["toRecipients"].AsArray().Select(r => (string)r["emailAddress"]["address"]));
        Assert.Equal("Meeting Summary for Website relaunch kick-off", (string)message["subject"]);
        var body = (string)message["body"]["content"];
        // The body must hold the location, the duration in hours and minutes (90 minutes gives "1
        // hours 30 minutes"), each attendee, each agenda item as a list entry, each decision with
        // its status, and each action item.
        foreach (var part in new[] { "Room 4.12", "1 hours 30 minutes", "Grace Hopper", "Alan Turing", "<li>Scope</li>", "Go live in March - Agreed", "Send the slides" })
        {
            Assert.Contains(part, body);
        }
    }

    [Fact]
    public async Task UserAndToDoAreRead()
    {
        await using var standIn = await StandInServer.StartAsync();
        var user = new ZenleRenUser();
        await user.PopulateAsync(standIn.Graph);
        Assert.Equal(("Ada Lovelace", "ada.lovelace@alvenix.example.com", "Project Manager", "Building 4, Room 12", "+1 555 0100"),
            (user.DisplayName, user.Email, user.JobTitle, user.Location, user.Phone));
        // The domain is the part of the e-mail address after the @.
        Assert.Equal("alvenix.example.com", user.domain);

        Assert.Equal(["Tasks", "Follow-ups"], Utilities.getToDoItems(standIn.Graph).Lists.Select(l => l.DisplayName));
    }

    [Fact]
    public async Task ActivityLogEntryIsPostedAsJson()
    {
        await using var standIn = await StandInServer.StartAsync();
        // ConnectionString is the full URL of the server's /activitylog route, which keeps each
        // posted entry.
        var log = new ActivityLogService("AlveNix", "1.2.104", standIn.Http) { ConnectionString = standIn.Url + "/activitylog" };
        await log.PostMessageAsync("Get Plans", "Projects", 42, "Found 2 projects", "projects", "Projects", "ada");

        var entry = Assert.Single(standIn.Store.Array("activityLog"));
        // Application and version come from the constructor. Action, duration and username come
        // from the call's first, third and last arguments, and duration must be posted as a JSON
        // number.
        Assert.Equal(("AlveNix", "1.2.104", "Get Plans", 42L, "ada"),
            ((string)entry["application"], (string)entry["version"], (string)entry["action"], (long)entry["duration"], (string)entry["username"]));
    }
}
