/*
 * Gathers the signed-in user's tasks from Microsoft To Do lists and from Planner into one list of
 * ZenleRenTask wrappers, and marks tasks complete or not complete through those wrappers.
 * LoadItemsAsync fills ActionItems once and returns at once on later calls while Loaded is true;
 * it pages through To Do lists first, then each list's tasks, then Planner tasks, in that order.
 * CompleteItemAsync and UnCompleteItemAsync send the change to Graph through the task itself, then
 * move it to the end of the list.
 */
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using Microsoft.Graph;
using Microsoft.Graph.Models;
using DocumentFormat.OpenXml.Office2016.Excel;

namespace AlveNix.Shared
{
    public class ZenleRenActionItems
    {
        /// <summary>
        /// True once a full load has finished; LoadItemsAsync skips all fetching while it stays
        /// true.
        /// </summary>
        public bool Loaded { get; set; }
        public bool Dirty { get; set; }
        public List<ZenleRenTask> ActionItems { get; set; }
        public ZenleRenActionItems()
        {
            this.Loaded = false;
            this.Dirty = false;
            this.ActionItems = new List<ZenleRenTask>();
        }
        /// <summary>
        /// Setting Loaded back to false is what makes a later call fetch everything again.
        /// </summary>
        public async Task LoadItemsAsync(GraphServiceClient graphClient)
        {
            if (!this.Loaded)
            {

                List<TodoTaskList> taskLists = new List<TodoTaskList>();
                // Emptying first means a retry after a failed load does not keep tasks added by
                // the partial attempt.
                this.ActionItems.Clear();

                System.Console.WriteLine("Getting TODOTasks");
                // Asks for up to 200 lists per page; the page iterator then follows the next-page
                // links until every list is read.
                var TaskListresult = await graphClient.Me.Todo.Lists.GetAsync(r => r.QueryParameters.Top = 200);
                var Listpageiterator = PageIterator<TodoTaskList, TodoTaskListCollectionResponse>
                    .CreatePageIterator(
                    graphClient,
                    TaskListresult,
                    (t) =>
                    {
                        taskLists.Add(t);
                        // Returning true tells the iterator to go on to the next item.
                        return true;
                    });

                await Listpageiterator.IterateAsync();
                // Tasks are fetched list by list so each wrapper can keep the list it came from,
                // which To Do updates later need.
                foreach (TodoTaskList tl in taskLists)
                {
                    var TaskResult = await graphClient.Me.Todo.Lists[tl.Id].Tasks.GetAsync(r => r.QueryParameters.Top = 200);
                    var TaskpageIterator = PageIterator<TodoTask, TodoTaskCollectionResponse>
                        .CreatePageIterator(
                        graphClient,
                        TaskResult,
                        (t) =>
                        {
                            this.ActionItems.Add(new ZenleRenTask(t, tl));
                            return true;
                        });

                    await TaskpageIterator.IterateAsync();
                }
                // Planner tasks are read last, from the user's Planner endpoint, and get the
                // one-argument constructor since they belong to no To Do list.
                var plannerTasksResult = await graphClient.Me.Planner.Tasks.GetAsync(r => r.QueryParameters.Top = 200);

                var plannerTaskspageIterator = PageIterator<PlannerTask, PlannerTaskCollectionResponse>
                       .CreatePageIterator(
                       graphClient,
                       plannerTasksResult,
                       (p) =>
                       {
                           this.ActionItems.Add(new ZenleRenTask(p));
                           return true;
                       });


                await plannerTaskspageIterator.IterateAsync();

                // Loaded is set only after all three fetches succeed. If one throws, Loaded stays
                // false and a later call loads the list again from the start.
                this.Loaded = true;
            }
            return;
        }

#nullable enable


        // Method to Complete Task
        public async Task CompleteItemAsync(GraphServiceClient graphServiceClient, ZenleRenTask task)
        {
            switch (task.type)
            {
                case "PlannerTask":
                    break;
                case "TodoTask":
                    break;
            }
            // Removing and re-adding moves the task to the end of the list. If the update throws,
            // the task keeps its place.
            await task.CompleteTaskAsync(graphServiceClient);
            this.ActionItems.Remove(task);
            this.ActionItems.Add(task);
        }
        // Method to UnComplete Task
        public async Task UnCompleteItemAsync(GraphServiceClient graphServiceClient, ZenleRenTask task)
        {
            // Same order as CompleteItemAsync: the task moves to the end only if the Graph update
            // returns without throwing.
            await task.UnCompleteAsync(graphServiceClient);
            this.ActionItems.Remove(task);
            this.ActionItems.Add(task);
        }
    }
}
