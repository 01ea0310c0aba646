/*
 * Lists the signed-in user's Planner plans and lets the user create a plan owned by either an
 * existing group or a newly created one. OnInitializedAsync reads the whole paged lists of plans
 * and groups, times each fetch with a Stopwatch and posts the result to ActivityLogService
 * together with the user's name. BuildRenderTree shows either the plans table or the new-plan
 * form, depending on isNew. The New button resets the form state. Save creates a group first if
 * isNewGroup is set, posts the plan, appends the created plan to plans and returns to the table.
 * plantoUpdate and NewGroupName are written by the form's binders and read by OnSavedClicked.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Graph;
using Microsoft.Graph.Models;
using AlveNix.Shared;
using Task = System.Threading.Tasks.Task;

namespace AlveNix.Pages
{
    [Route("/Projects")]
    [Authorize]
    public class Projects : ComponentBase
    {
        [Inject] private AuthenticationStateProvider _auth { get; set; }
        [Inject] private NavigationManager Navigation { get; set; }
        [Inject] private GraphServiceClient _graph { get; set; }
        [Inject] private ActivityLogService _logger { get; set; }

        /// <summary>
        /// Starts empty so the form can render before loading ends. It grows with every group that
        /// is loaded and with every group created on save.
        /// </summary>
        List<Group> groups { get; set; } = new List<Group>();
        /// <summary>
        /// Holds only the first page of the response; the page iterator follows the later pages.
        /// </summary>
        PlannerPlanCollectionResponse plansCollection { get; set; }
        /// <summary>
        /// Stays null until OnInitializedAsync assigns it, and the table checks for that.
        /// </summary>
        List<PlannerPlan> plans { get; set; }
        /// <summary>
        /// Its Title is bound to the form input, and its Owner is filled only when Save is clicked.
        /// </summary>
        PlannerPlan plantoUpdate { get; set; } = new PlannerPlan();
        /// <summary>
        /// Holds a group display name while the dropdown is shown, and the name of the group to
        /// create when the text input is shown.
        /// </summary>
        string NewGroupName { get; set; } = "";

        bool isNew = false;
        bool isNewGroup = false;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Content header
            builder.AddMarkupContent(0,
                "<div class=\"content-header\"><div class=\"container-fluid\"><div class=\"row mb-2\">" +
                "<div class=\"col-sm-6\"><h1 class=\"m-0 text-dark\">Projects</h1></div>\n" +
                "<div class=\"col-sm-6\"><ol class=\"breadcrumb float-sm-right\">" +
                "<li class=\"breadcrumb-item\"><a href=\"#\">Home</a></li>\n" +
                "<li class=\"breadcrumb-item active\">Projects</li></ol></div></div></div></div>");

            // The two branches use separate ranges of sequence numbers (1–34 for the table, 40–92
            // for the form), so switching views never reuses a number for different markup.
            if (!isNew)
            {
                RenderProjectsTable(builder);
            }
            else
            {
                RenderProjectForm(builder);
            }
        }

        void RenderProjectsTable(RenderTreeBuilder builder)
        {
            builder.OpenElement(1, "section");
            builder.AddAttribute(2, "class", "content");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "container-fluid");

            // Until plans are loaded, only the empty section and container are rendered.
            if (plans != null)
            {
                builder.OpenElement(5, "div");
                builder.AddAttribute(6, "class", "card");

                builder.OpenElement(7, "div");
                builder.AddAttribute(8, "class", "card-header");
                builder.OpenElement(9, "h3");
                builder.AddAttribute(10, "class", "card-title");
                builder.AddContent(11, " Your Active Projects - ");
                builder.AddContent(12, plans.Count);
                builder.CloseElement();
                builder.AddMarkupContent(13, "&nbsp;\n");
                builder.OpenElement(14, "button");
                builder.AddAttribute(15, "class", "btn btn-sm btn-outline-primary");
                // The callback targets this component, so it re-renders after the flag flips.
                builder.AddAttribute(16, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnNewClicked));
                builder.AddContent(17, "New");
                builder.CloseElement();
                builder.AddMarkupContent(18,
                    "\n<div class=\"card-tools\"><div class=\"input-group input-group-sm\" style=\"width:150px;\">" +
                    "<input type=\"text\" name=\"table_search\" class=\"form-control float-right\" placeholder=\"Search\">\n" +
                    "<div class=\"input-group-append\"><button type=\"submit\" class=\"btn btn-default\">" +
                    "<i class=\"fas fa-search\"></i></button></div></div></div>");
                builder.CloseElement();

                builder.OpenElement(19, "div");
                builder.AddAttribute(20, "class", "card-body table-responsive p-0");
                builder.OpenElement(21, "table");
                builder.AddAttribute(22, "class", "table table-hover text-nowrap");
                builder.AddMarkupContent(23,
                    "<thead><tr><th>Title</th>\n<th>Date</th>\n<th>Details</th>\n<th>Actions</th></tr></thead>\n");
                builder.OpenElement(24, "tbody");
                // Sequence numbers repeat for each loop iteration, which Blazor's diffing allows;
                // each row has the same shape.
                foreach (var plan in plans)
                {
                    builder.OpenElement(25, "tr");

                    builder.OpenElement(26, "td");
                    builder.OpenElement(27, "a");
                    // Points at the Project page's route, with the plan id as its projectid
                    // segment.
                    builder.AddAttribute(28, "href", "/project/" + plan.Id);
                    builder.AddContent(29, plan.Title);
                    builder.CloseElement();
                    builder.CloseElement();

                    builder.OpenElement(30, "td");
                    if (plan.CreatedDateTime != null)
                    {
                        // The date is formatted as two-digit day, two-digit month and four-digit
                        // year, separated by hyphens; a plan with no creation date gets an empty
                        // cell.
                        builder.AddContent(31, plan.CreatedDateTime.Value.ToString("dd-MM-yyyy"));
                    }
                    builder.CloseElement();

                    builder.OpenElement(32, "td");
                    // plan.Details is an object, so this cell shows its text form; the actions
                    // follow in a cell of their own.
                    builder.AddContent(33, plan.Details);
                    builder.CloseElement();

                    builder.AddMarkupContent(34, "<td><button class=\"btn-sm btn-danger\">Delete</button></td>");

                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();

                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
        }

        void RenderProjectForm(RenderTreeBuilder builder)
        {
            builder.OpenElement(40, "section");
            builder.AddAttribute(41, "class", "content");
            builder.OpenElement(42, "div");
            builder.AddAttribute(43, "class", "container-fluid");
            builder.OpenElement(44, "div");
            builder.AddAttribute(45, "class", "card");
            builder.AddMarkupContent(46, "<div class=\"card-header\">\n    New Project\n</div>\n");

            builder.OpenElement(47, "div");
            builder.AddAttribute(48, "class", "card-body");

            // Plan name
            builder.OpenElement(49, "div");
            builder.AddAttribute(50, "class", "row");
            builder.AddMarkupContent(51, "<div class=\"col-md-4\"><label for=\"titleInput\" type=\"text\">Plan Name</label></div>\n");
            builder.OpenElement(52, "div");
            builder.AddAttribute(53, "class", "col-md-8");
            builder.OpenElement(54, "input");
            builder.AddAttribute(55, "class", "form-group");
            builder.AddAttribute(56, "type", "text");
            builder.AddAttribute(57, "name", "titleInput");
            // Two-way binding: value shows the current title, the binder writes edits back to
            // plantoUpdate.Title, and SetUpdatesAttributeName tells the renderer that the change
            // event updates value, so a re-render does not overwrite what the user typed.
            builder.AddAttribute(58, "value", BindConverter.FormatValue(plantoUpdate.Title));
            builder.AddAttribute(59, "onchange", EventCallback.Factory.CreateBinder(this, value => plantoUpdate.Title = value, plantoUpdate.Title));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Plan group
            builder.OpenElement(60, "div");
            builder.AddAttribute(61, "class", "row");
            if (!isNewGroup)
            {
                builder.AddMarkupContent(62, "<div class=\"col-md-4\"><label for=\"dropdownInput\">Plan Group</label></div>\n");
                builder.OpenElement(63, "div");
                builder.AddAttribute(64, "class", "col-md-8");
                builder.OpenElement(65, "select");
                builder.AddAttribute(66, "class", "form-group");
                builder.AddAttribute(67, "value", BindConverter.FormatValue(NewGroupName));
                builder.AddAttribute(68, "onchange", EventCallback.Factory.CreateBinder(this, value => NewGroupName = value, NewGroupName));
                builder.SetUpdatesAttributeName("value");
                // Options carry no value attribute, so the browser uses each option's text.
                // NewGroupName therefore receives the chosen group's display name, which Save
                // later looks up by name.
                foreach (var g in groups)
                {
                    builder.OpenElement(69, "option");
                    builder.AddContent(70, g.DisplayName);
                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.OpenElement(71, "button");
                builder.AddAttribute(72, "class", "btn btn-sm btn-outline-primary");
                // Switches to the text input. NewGroupName keeps the group that was last chosen,
                // so the input opens prefilled with that name.
                builder.AddAttribute(73, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, NewGroupClicked));
                builder.AddContent(74, "New");
                builder.CloseElement();
                builder.CloseElement();
            }
            else
            {
                builder.AddMarkupContent(75, "<div class=\"col-md-4\"><label for=\"newgrp\">Group Name</label></div>");
                builder.OpenElement(76, "div");
                builder.AddAttribute(77, "class", "col-md-8");
                builder.OpenElement(78, "input");
                builder.AddAttribute(79, "class", "form-group");
                builder.AddAttribute(80, "type", "text");
                builder.AddAttribute(81, "value", BindConverter.FormatValue(NewGroupName));
                builder.AddAttribute(82, "onchange", EventCallback.Factory.CreateBinder(this, value => NewGroupName = value, NewGroupName));
                builder.SetUpdatesAttributeName("value");
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();

            builder.CloseElement();

            // Footer buttons
            builder.OpenElement(83, "div");
            builder.AddAttribute(84, "class", "card-footer");
            builder.OpenElement(85, "button");
            builder.AddAttribute(86, "class", "btn btn-outline-primary");
            // OnSavedClicked is asynchronous, and the component re-renders once the returned task
            // completes.
            builder.AddAttribute(87, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnSavedClicked));
            builder.AddContent(88, "Save");
            builder.CloseElement();
            builder.OpenElement(89, "button");
            builder.AddAttribute(90, "class", "btn btn-outline-danger");
            builder.AddAttribute(91, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnCancelClicked));
            builder.AddContent(92, "Cancel");
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Runs once for each component instance. The authentication state is read first so that
        /// both log entries can carry the user's name.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            var authstate = await _auth.GetAuthenticationStateAsync();
            Stopwatch myWatch = new Stopwatch();
            myWatch.Start();
            plansCollection = await _graph.Me.Planner.Plans.GetAsync();

            plans = new List<PlannerPlan>();

            // The iterator calls the callback for each plan across every page, following next-page
            // links; returning true tells it to continue.
            var iterator = PageIterator<PlannerPlan, PlannerPlanCollectionResponse>.CreatePageIterator(_graph, plansCollection,
                (m) =>
                {
                    plans.Add(m);
                    return true;
                }
            );

            await iterator.IterateAsync();
            myWatch.Stop();

            // The elapsed time covers both the first request and the iteration over the remaining
            // pages, in milliseconds.
            await _logger.PostMessageAsync("Get Plans", "Projects", myWatch.ElapsedMilliseconds, $"Found {plans.Count} projects", "projects", "Projects", authstate.User.Identity.Name);
            // Reset clears the first measurement, so the next Start times only the group fetch.
            myWatch.Reset();

            myWatch.Start();
            // Lists groups through the top-level Groups endpoint with no filter, so the dropdown
            // is not narrowed to groups the user belongs to.
            var groupscollection = await _graph.Groups.GetAsync();

            var groupIter = PageIterator<Group, GroupCollectionResponse>.CreatePageIterator(_graph, groupscollection,
                (g) =>
                {
                    groups.Add(g);
                    return true;
                }
            );

            await groupIter.IterateAsync();
            myWatch.Stop();

            await _logger.PostMessageAsync("Get Groups", "Projects", myWatch.ElapsedMilliseconds, $"Found {groups.Count} Groups", "Groups", "Projects", authstate.User.Identity.Name);
        }

        void OnNewClicked()
        {
            isNew = true;
            // A fresh plan clears the title left over from any earlier attempt, and the form
            // opens on the group list with its first group chosen, as the dropdown shows it.
            plantoUpdate = new PlannerPlan();
            isNewGroup = false;
            NewGroupName = groups.FirstOrDefault()?.DisplayName ?? "";
        }

        /// <summary>
        /// Only hides the form. The title and group name that are left behind are cleared by the
        /// next New click.
        /// </summary>
        void OnCancelClicked()
        {
            isNew = false;
        }

        async Task OnSavedClicked()
        {
            // The new group is a Unified group with mail disabled and security enabled. Its
            // MailNickname is a fresh GUID string, so repeated saves never reuse a nickname.
            if (isNewGroup)
            {
                //create the group and populate the plan owner
                Group g = new Group()
                {
                    Description = "Created by AlveNix",
                    DisplayName = NewGroupName,
                    GroupTypes = new List<String> { "Unified" },
                    MailEnabled = false,
                    SecurityEnabled = true,
                    MailNickname = Guid.NewGuid().ToString()
                };

                var createdGroup = await _graph.Groups
                    .PostAsync(g);

                // The created group is added to groups so the dropdown lists it the next time the
                // form opens.
                plantoUpdate.Owner = createdGroup.Id;
                groups.Add(createdGroup);
            }
            else
            {
                // First throws when no group has that display name; an untouched dropdown keeps
                // the first group that New chose. With duplicate names the first match wins.
                plantoUpdate.Owner = groups.Where(a => a.DisplayName == NewGroupName).First().Id;
            }

            Console.WriteLine("Attempting to add " + plantoUpdate.Title);
            // The returned plan is appended locally, so the table shows it without reloading. If
            // either post throws, the method ends before isNew is cleared and the form stays open;
            // a group created before a failed plan post remains in groups.
            var plandone = await _graph.Planner.Plans.PostAsync(plantoUpdate);
            plans.Add(plandone);
            isNew = false;
        }

        void NewGroupClicked()
        {
            // Only OnNewClicked sets this back to false, so the text input stays until the form is
            // opened again.
            isNewGroup = true;
        }
    }
}
