/*
 * Shows one Planner plan as a Kanban board with one column per bucket. Whenever the route
 * parameters are set, OnParametersSetAsync loads the plan, its tasks and its buckets through the
 * Graph client. It turns each task into a TasksModel whose Status is its bucket's name, then sets
 * ready and the plan title. BuildRenderTree draws a breadcrumb header at once, but adds the
 * SfKanban only after ready is true. The board groups cards by Status against column keys built
 * from the same bucket names, so buckets and Tasks must both be filled before ready is set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Graph;
using Microsoft.Graph.Models;
using Syncfusion.Blazor.Kanban;
using Task = System.Threading.Tasks.Task;

namespace AlveNix.Pages
{
    /// <summary>
    /// The projectid segment fills ProjectId. Blazor matches route parameter names without regard
    /// to case.
    /// </summary>
    [Route("/project/{projectid}")]
    public class Project : ComponentBase
    {
        [Inject] private GraphServiceClient _graph { get; set; }

        [Parameter] public string? ProjectId { get; set; }
        public string? ProjectName { get; set; }
        /// <summary>
        /// Gates the board so that buckets, which is null before the first load, is never
        /// enumerated during the first render.
        /// </summary>
        public bool ready { get; set; }
        public List<PlannerBucket> buckets { get; set; }

        /// <summary>
        /// One Kanban card. Status holds a bucket name rather than a bucket id, because that name
        /// is what the columns are keyed on.
        /// </summary>
        public class TasksModel
        {
            public string? Id { get; set; }
            public string? Title { get; set; }
            public string? Status { get; set; }
            public string? Summary { get; set; }
        }

        /// <summary>
        /// Replaced by a new collection on each load, so the board receives a new DataSource
        /// instance rather than edits to the old one.
        /// </summary>
        public ObservableCollection<TasksModel> Tasks = new ObservableCollection<TasksModel>();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Content header with breadcrumbs
            builder.OpenElement(0, "section");
            builder.AddAttribute(1, "class", "content-header");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "container-fluid");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "row mb-2");

            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "col-sm-6");
            builder.OpenElement(8, "h1");
            builder.AddContent(9, ProjectName);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "col-sm-6");
            builder.OpenElement(12, "ol");
            builder.AddAttribute(13, "class", "breadcrumb float-sm-right");
            builder.AddMarkupContent(14, "<li class=\"breadcrumb-item\"><a href=\"/\">Home</a></li>\n");
            builder.AddMarkupContent(15, "<li class=\"breadcrumb-item\"><a href=\"/Projects\">Projects</a></li>\n");
            builder.OpenElement(16, "li");
            builder.AddAttribute(17, "class", "breadcrumb-item active");
            builder.AddContent(18, ProjectName);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Kanban card
            builder.OpenElement(19, "section");
            builder.AddAttribute(20, "class", "content");
            builder.OpenElement(21, "div");
            builder.AddAttribute(22, "class", "container-fluid");
            builder.OpenElement(23, "div");
            builder.AddAttribute(24, "class", "card");
            builder.AddMarkupContent(25, "<div class=\"card-header\"><h3>Kanban</h3></div>\n");
            builder.OpenElement(26, "div");
            builder.AddAttribute(27, "class", "card-body");
            if (ready)
            {
                builder.OpenComponent<SfKanban<TasksModel>>(28);
                // Cards are grouped by TasksModel.Status and placed in the column whose KeyField
                // list contains that value.
                builder.AddAttribute(29, "KeyField", "Status");
                builder.AddAttribute(30, "DataSource", Tasks);
                builder.AddAttribute(31, "ChildContent", (RenderFragment)(kanban =>
                {
                    kanban.OpenComponent<KanbanColumns>(32);
                    kanban.AddAttribute(33, "ChildContent", (RenderFragment)(columns =>
                    {
                        // Header and key are both the bucket name. For example, a bucket named
                        // "Done" yields a column that takes every card whose Status is "Done"; two
                        // buckets with the same name would produce two columns with the same key.
                        foreach (var b in buckets)
                        {
                            columns.OpenComponent<KanbanColumn>(34);
                            columns.AddAttribute(35, "HeaderText", b.Name);
                            columns.AddAttribute(36, "KeyField", new List<string>() { b.Name });
                            columns.CloseComponent();
                        }
                    }));
                    kanban.CloseComponent();

                    kanban.OpenComponent<KanbanCardSettings>(37);
                    // Summary is always set to "Task" during loading, so every card shows that
                    // text as its body.
                    kanban.AddAttribute(38, "HeaderField", "Title");
                    kanban.AddAttribute(39, "ContentField", "Summary");
                    kanban.CloseComponent();
                }));
                builder.CloseComponent();
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        protected override async Task OnParametersSetAsync()
        {
            // ProjectId comes from the route, so the three requests all target the plan named in
            // the address, and run again when the address names another plan.
            var thisProject = await _graph.Planner.Plans[ProjectId]
                .GetAsync();

            // Only the Value of this one response is used; no page iterator runs here.
            var tasks = (await _graph.Planner.Plans[ProjectId].Tasks
                .GetAsync()).Value;

            buckets = (await _graph.Planner.Plans[ProjectId].Buckets
                .GetAsync()).Value;
            Console.WriteLine($"There are {buckets.Count} buckets");
            Console.WriteLine($"There are {tasks.Count} tasks");

            foreach (var b in buckets)
            {
                Console.WriteLine(b.Name);
            }

            Tasks = new ObservableCollection<TasksModel>();

            foreach (var task in tasks)
            {
                // Status comes from the bucket with a matching Id. If none matches, the task falls
                // back to the first bucket, because FirstOrDefault(buckets[0]) uses that bucket as
                // its default. For example, with buckets A "To do" and B "Done", BucketId B gives
                // "Done" and an unknown id gives "To do". buckets[0] is evaluated for every task,
                // so an empty bucket list throws as soon as there is any task.
                Tasks.Add(new TasksModel
                    {
                        Id = task.Id,
                        Title = task.Title,
                        Status = buckets.Where(a => a.Id == task.BucketId).FirstOrDefault(buckets[0]).Name,
                        Summary = "Task"
                    });
                    Console.WriteLine("Adding ID=" + task.Id + ", Status=" + task.BucketId + ", Title=" + task.Title);
            }

            // Set only after both buckets and Tasks are filled, so the render that follows this
            // method sees complete data.
            ready = true;
            ProjectName = thisProject.Title;

            // Attached after filling, so the initial adds are not logged. Each load attaches to a
            // new collection, so handlers do not pile up on one instance.
            Tasks.CollectionChanged += (sender, e) =>
                    {
                        if (e.Action == NotifyCollectionChangedAction.Add)
                        {
                            Console.WriteLine("Added value");
                        }
                        if (e.Action == NotifyCollectionChangedAction.Remove)
                        {
                            Console.WriteLine("Removed value");
                        }
                        if (e.Action == NotifyCollectionChangedAction.Replace)
                        {
                            Console.WriteLine("Replaced Value");
                        }
                    };
        }
    }
}
