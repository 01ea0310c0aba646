using System.ComponentModel;
using System.Runtime.CompilerServices;
using Microsoft.Graph;
using Microsoft.Graph.Models;

namespace AlveNix.Shared
{
    public class ZenleRenTask
        {
            public string? body { get; set; }
            public string? bodyType { get; set; }
            public DateTime? bodyLastModifiedDateTime { get; set; }
            public DateTime? completedDateTime { get; set; }
            public bool Completed {get; set;}
            public string? conversationThreadId { get; set; }
            public DateTime createdDateTime { get; set; }
            public DateTime dueDateTime { get; set; }
            public string? id { get; set; }
            public string? bucket { get; set; }
            public string? importance { get; set; }
            public string? assigneePriorities { get; set; }
            public bool isReminderOn { get; set; }
            public DateTime lastModifiedDateTime { get; set; }
            public DateTime reminderDateTime { get; set; }
            public string? taskStatus { get; set; }
            public string? title { get; set; }
            public string listDisplayName { get; set; }
            public string listId { get; set; }
            public string listOwner { get; set; }
            public string type { get; set; }
            public int? activeCheklistItemCount { get; set; }
            public int? checklistItemCount { get; set; }
            public int percentComplete { get; set; }
            /// <summary>
            /// Only the one matching type is set; the wrapper's copied fields such as title are not
            /// written back into it, so updates send only what is set on this object.
            /// </summary>
            private TodoTask thistodoTask;
            private PlannerTask thisPlannerTask;

        /// <summary>
        /// listId is kept because To Do updates address a task through its list.
        /// </summary>
        public ZenleRenTask(TodoTask thisTask, TodoTaskList thisList)
        {
            this.thistodoTask = thisTask;
            this.listDisplayName = thisList.DisplayName;
            this.listId = thisList.Id;
            this.type = "TodoTask";
            // Body is read directly, so the task must arrive with a body.
            this.body = thisTask.Body.Content;
            this.bodyType = thisTask.Body.ContentType.ToString() ?? "string";
            if (thisTask.BodyLastModifiedDateTime != null)
            {
                this.bodyLastModifiedDateTime = thisTask.BodyLastModifiedDateTime.Value.LocalDateTime;
            }
            
           
            // The checklist counts are known only when the task came with its checklist items.
            this.activeCheklistItemCount = thisTask.ChecklistItems?.Count(c => c.IsChecked != true);
            this.checklistItemCount = thisTask.ChecklistItems?.Count;
            if (thisTask.CompletedDateTime != null)
            {
                // To Do dates are DateTimeOffset values converted with ToDateTimeOffset before
                // taking local time; a date the task lacks leaves its field unset.
                this.completedDateTime = thisTask.CompletedDateTime.ToDateTimeOffset().LocalDateTime;
            }
            if (thisTask.CreatedDateTime != null)
            {
                this.createdDateTime = thisTask.CreatedDateTime.Value.LocalDateTime;
            }
            if (thisTask.DueDateTime != null)
            {
                this.dueDateTime = thisTask.DueDateTime.ToDateTimeOffset().LocalDateTime;
            }
            this.id = thisTask.Id;
            // Importance is read through Value, so the task must carry an importance.
            this.importance = thisTask.Importance.Value.ToString() ?? "normal";
            this.isReminderOn = thisTask.IsReminderOn.GetValueOrDefault(false);
            if (thisTask.LastModifiedDateTime != null)
            {
               this.lastModifiedDateTime = thisTask.LastModifiedDateTime.Value.LocalDateTime;
            }
            if (thisTask.ReminderDateTime != null)
            {
               this.reminderDateTime = thisTask.ReminderDateTime.ToDateTimeOffset().LocalDateTime;
            }
            this.title = thisTask.Title;
            // A missing status counts as InProgress; Completed is true only when the status text
            // is exactly "Completed".
            this.taskStatus = thisTask.Status.GetValueOrDefault(Microsoft.Graph.Models.TaskStatus.InProgress).ToString();
            if (this.taskStatus == "Completed")
            {
                this.Completed = true;
            }
            else 
            {
                this.Completed = false;
            }
        }
        /// <summary>
        /// Every Planner task gets the list name "Planner", and listId holds its plan id.
        /// </summary>
        public ZenleRenTask(PlannerTask task)
        {
            this.thisPlannerTask = task;
            this.listDisplayName = "Planner";
            this.listId = task.PlanId;
            this.type = "PlannerTask";
            // A missing active checklist count or percentage becomes 0, while checklistItemCount
            // stays null when Planner sends none.
            this.activeCheklistItemCount = task.ActiveChecklistItemCount.GetValueOrDefault(0);
            this.assigneePriorities = task.AssigneePriority;
            this.bucket = task.BucketId;
            this.checklistItemCount = task.ChecklistItemCount;
            if (task.CompletedDateTime != null)
            {
                // The DateTime part of the offset value has no kind, and ToLocalTime treats it as
                // UTC.
                this.completedDateTime = task.CompletedDateTime.Value.DateTime.ToLocalTime();
               
                
            }
            this.conversationThreadId = task.ConversationThreadId;
            if (task.CreatedDateTime != null)
            {
                this.createdDateTime = task.CreatedDateTime.Value.DateTime.ToLocalTime();
            }
            if (task.DueDateTime != null)
            {
                this.dueDateTime = task.DueDateTime.Value.DateTime.ToLocalTime();
            }
            this.id = task.Id;
            this.title = task.Title;
            this.percentComplete = task.PercentComplete.GetValueOrDefault(0);
            // Only exactly 100 counts as complete; an in-progress value such as 50 gives false.
            if (this.percentComplete == 100)
            {
                this.Completed = true;
            }
            else
            {
                this.Completed = false;
            }
        }

        /// <summary>
        /// Leaves type and both Graph objects unset, so the update methods match no case and send
        /// nothing for a task built this way.
        /// </summary>
        public ZenleRenTask()
        { }
        /// <summary>
        /// Resets the kept Graph object to not started (0 percent for Planner, NotStarted for To
        /// Do), patches it, then updates the wrapper.
        /// </summary>
        public async Task UnCompleteAsync(GraphServiceClient graphServiceClient)
            {
                switch (this.type)
                {
                    case "PlannerTask":
                        this.thisPlannerTask.PercentComplete = 0;

                        // percentComplete and Completed change only after the PATCH returns, so a
                        // failed call leaves them as they were, though the kept PlannerTask
                        // already holds 0.
                        await graphServiceClient.Planner.Tasks[this.id].PatchAsync(this.thisPlannerTask);
                        this.percentComplete = 0;
                        this.Completed = false;
                        break;
                    case "TodoTask":
                        this.thistodoTask.Status = Microsoft.Graph.Models.TaskStatus.NotStarted;
                        await graphServiceClient.Me.Todo.Lists[this.listId].Tasks[this.id].PatchAsync(this.thistodoTask);
                        // taskStatus is refreshed from the status just sent, giving "NotStarted".
                        this.taskStatus = this.thistodoTask.Status.ToString();
                        this.Completed = false;
                        break;
                }
            }

            /// <summary>
            /// Completes the wrapped Graph object, then sets Completed, and percentComplete or
            /// taskStatus, on this wrapper to what was sent.
            /// </summary>
            public async Task CompleteTaskAsync(GraphServiceClient graphClient)
            {
                switch (this.type)
                {
                    case "PlannerTask":
                        // As in UnCompleteAsync, the kept object changes before the PATCH and the
                        // wrapper fields only after it returns.
                        this.thisPlannerTask.PercentComplete = 100;
                        await graphClient.Planner.Tasks[this.id].PatchAsync(this.thisPlannerTask);
                        this.percentComplete = 100;
                        this.Completed = true;
                        break;
                    case "TodoTask":
                        this.thistodoTask.Status = Microsoft.Graph.Models.TaskStatus.Completed;
                        await graphClient.Me.Todo.Lists[this.listId].Tasks[this.id].PatchAsync(this.thistodoTask);
                        this.taskStatus = this.thistodoTask.Status.ToString();
                        this.Completed = true;
                        break;

                }

 
            }

            /// <summary>
            /// Sends the kept Graph object in whatever state CompleteTaskAsync or UnCompleteAsync
            /// last left it; a task of unknown type sends nothing.
            /// </summary>
            public async Task SaveAsync(GraphServiceClient graphClient)
            {
                
                switch (this.type)
                {
                    case "PlannerTask":
                        await graphClient.Planner.Tasks[this.id].PatchAsync(this.thisPlannerTask);
                        break;
                    case "TodoTask":
                        await graphClient.Me.Todo.Lists[this.listId].Tasks[this.id].PatchAsync(this.thistodoTask);
                        break;

                }
            }
    
        }
    

}
