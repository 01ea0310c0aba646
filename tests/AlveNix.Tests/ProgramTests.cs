/*
 * Runs the whole web app in memory through WebApplicationFactory and checks its pages in two ways,
 * with each test starting its own StandInServer and program. Plain GET requests through the
 * factory's client return server-rendered HTML, which AngleSharp parses. bUnit renders the
 * Projects and Project components against a scope of the app's own services, so that buttons,
 * inputs and parameter changes can be driven. The tests assert both on the rendered markup and on
 * the JSON arrays held afterwards in the StandInServer's Store.
 */
using AlveNix.Pages;
using AngleSharp.Html.Parser;
using Bunit;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace AlveNix.Tests;

/// <summary>
/// The program as Program.cs joins it, with its settings pointed at a fresh stand-in.
/// </summary>
public class ProgramTests
{
    /// <summary>
    /// Signed-in name that bUnit's authorization reports, and the username expected in the logged
    /// activity entries.
    /// </summary>
    private const string User = "ada.lovelace@alvenix.example.com";
    /// <summary>
    /// Upper bound for each WaitForState, because the components load their data asynchronously
    /// from the StandInServer.
    /// </summary>
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(30);

    /// <summary>
    /// Overrides two configuration keys so that Graph calls go to the StandInServer's /v1.0 path
    /// and activity log entries go to its /activitylog path, which lets the tests read both back
    /// from its Store.
    /// </summary>
    private static WebApplicationFactory<Program> Start(StandInServer standIn) =>
        new WebApplicationFactory<Program>().WithWebHostBuilder(web => web
            .UseSetting("Graph:BaseUrl", standIn.Url + "/v1.0")
            .UseSetting("ActivityLog:Url", standIn.Url + "/activitylog"));

    private static IRenderedComponent<Projects> RenderProjects(BunitContext context, WebApplicationFactory<Program> program)
    {
        // Any service that bUnit lacks is resolved from a scope of the program's container, so the
        // components use the same Graph client and settings as the app.
        context.Services.AddFallbackServiceProvider(program.Services.CreateScope().ServiceProvider);
        // Gives the component an authenticated user, the constant User.
        context.AddAuthorization().SetAuthorized(User);
        var page = context.Render<Projects>();
        // A fresh store yields two plan rows, as the first test shows; waiting for them means
        // later clicks act on a loaded list.
        page.WaitForState(() => page.FindAll("tbody tr").Count == 2, Wait);
        return page;
    }

    /// <summary>
    /// Single throws unless exactly one button has this exact text, so a missing or duplicated
    /// label fails the test.
    /// </summary>
    private static Task Click(IRenderedComponent<Projects> page, string text) =>
        page.FindAll("button").Where(b => b.TextContent == text).Single().ClickAsync(new MouseEventArgs());

    [Fact]
    public async Task ProjectsListsEveryPlanAndLogsTheLoads()
    {
        await using var standIn = await StandInServer.StartAsync();
        await using var program = Start(standIn);
        // The server-rendered HTML already holds the loaded plans, so no waiting is needed here.
        var page = new HtmlParser().ParseDocument(await program.CreateClient().GetStringAsync("/Projects"));

        // Each row is reduced to its link href, first cell text and second cell text; the dates
        // come out in day-month-year form.
        Assert.Equal(["/project/plan-website Website Relaunch 01-09-2026", "/project/plan-mobile Mobile App 15-10-2026"],
            page.QuerySelectorAll("tbody tr").Select(r => $"{r.QuerySelector("a").GetAttribute("href")} {r.Children[0].TextContent} {r.Children[1].TextContent}"));
        // Loading the list writes two log entries, plans first and then groups, and each one
        // carries User.
        Assert.Equal([("Get Plans", "Found 2 projects", User), ("Get Groups", "Found 2 Groups", User)],
            standIn.Store.Array("activityLog").Select(e => ((string)e["action"], (string)e["message"], (string)e["username"])));
    }

    [Fact]
    public async Task ProjectShowsAColumnPerBucketWithItsTasks()
    {
        await using var standIn = await StandInServer.StartAsync();
        await using var program = Start(standIn);
        var page = new HtmlParser().ParseDocument(await program.CreateClient().GetStringAsync("/project/plan-website"));

        Assert.Equal("Website Relaunch", page.QuerySelector("h1").TextContent);
        Assert.Equal("Website Relaunch", page.QuerySelector(".breadcrumb-item.active").TextContent);
        // Each kanban column becomes its heading followed by the bold titles of its cards joined
        // with commas.
        Assert.Equal(["To do: Draft the site map", "In progress: Design the home page", "Done: Choose the hosting"],
            page.QuerySelectorAll(".kanban-column").Select(c => c.QuerySelector("h4").TextContent + ": " + string.Join(", ", c.QuerySelectorAll(".kanban-card strong").Select(s => s.TextContent))));
    }

    [Fact]
    public async Task NewPlanIsCreatedInTheChosenGroupAndCancelReturnsToTheList()
    {
        await using var standIn = await StandInServer.StartAsync();
        await using var program = Start(standIn);
        await using var context = new BunitContext();
        var page = RenderProjects(context, program);

        await Click(page, "New");
        page.Find("input[name=titleInput]").Change("Office Move");
        // The select is changed by display name; the saved plan's owner then turns out to be the
        // id group-engineering.
        page.Find("select").Change("Engineering");
        await Click(page, "Save");
        // The new row appears asynchronously, so the test waits for a third row before reading it.
        page.WaitForState(() => page.FindAll("tbody tr").Count == 3, Wait);
        Assert.Equal("Office Move", page.FindAll("tbody tr a")[2].TextContent);
        var plan = standIn.Store.Array("plans").Single(p => (string)p["title"] == "Office Move");
        Assert.Equal("group-engineering", (string)plan["owner"]);

        await Click(page, "New");
        // While the form is open, the table is not rendered at all.
        Assert.Empty(page.FindAll("table"));
        await Click(page, "Cancel");
        // Cancel brings back the list unchanged, with no plan added.
        Assert.Equal(3, page.FindAll("tbody tr").Count);

        await Click(page, "New");
        page.Find("input[name=titleInput]").Change("Budget");
        // The select is left untouched here, so the plan goes to the preselected group, which the
        // assertion shows to be group-marketing.
        await Click(page, "Save");
        page.WaitForState(() => page.FindAll("tbody tr").Count == 4, Wait);
        Assert.Equal("group-marketing", (string)standIn.Store.Array("plans").Single(p => (string)p["title"] == "Budget")["owner"]);
    }

    [Fact]
    public async Task NewPlanInANewGroupCreatesTheGroupFirst()
    {
        await using var standIn = await StandInServer.StartAsync();
        await using var program = Start(standIn);
        await using var context = new BunitContext();
        var page = RenderProjects(context, program);

        await Click(page, "New");
        page.Find("input[name=titleInput]").Change("Launch Party");
        // A second New, pressed while the form is open, replaces the group select with a free-text
        // input that has no name attribute.
        await Click(page, "New");
        page.Find("input:not([name])").Change("Party Crew");
        await Click(page, "Save");
        page.WaitForState(() => page.FindAll("tbody tr").Count == 3, Wait);

        var group = standIn.Store.Array("groups").Single(g => (string)g["displayName"] == "Party Crew");
        var plan = standIn.Store.Array("plans").Single(p => (string)p["title"] == "Launch Party");
        // The plan's owner is the id the StandInServer assigned to the new group, so the group
        // must exist before the plan is saved.
        Assert.Equal((string)group["id"], (string)plan["owner"]);

        await Click(page, "New");
        // When the form is reopened, it shows the select again rather than the new-group input.
        Assert.Single(page.FindAll("select"));
    }

    [Fact]
    public async Task ProjectPageFollowsTheAddressToAnotherPlan()
    {
        await using var standIn = await StandInServer.StartAsync();
        await using var program = Start(standIn);
        await using var context = new BunitContext();
        context.Services.AddFallbackServiceProvider(program.Services.CreateScope().ServiceProvider);
        var page = context.Render<Project>(p => p.Add(x => x.ProjectId, "plan-website"));
        page.WaitForState(() => page.Find("h1").TextContent == "Website Relaunch", Wait);

        // Re-rendering with another ProjectId checks that the component reloads when its parameter
        // changes, not only on its first render.
        page.Render(p => p.Add(x => x.ProjectId, "plan-mobile"));
        page.WaitForState(() => page.Find("h1").TextContent == "Mobile App", Wait);
        // The second plan has buckets different from the first, which shows the columns were
        // reloaded too.
        Assert.Equal(["Backlog", "Doing", "Review"], page.FindAll(".kanban-column h4").Select(h => h.TextContent));
    }
}
