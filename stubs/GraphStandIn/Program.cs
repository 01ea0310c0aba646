// Stand-in for Microsoft Graph (the Microsoft 365 cloud) and for the activity-log service, which
// cannot be reached here: a small local server that answers, under /v1.0, the Graph calls that
// AlveNix makes, from an in-memory store seeded from a JSON file (seed.json unless the setting
// "Seed" names another), and keeps the entries posted to /activitylog.
using System.Text.Json.Nodes;

namespace GraphStandIn;

public class Store
{
    public JsonObject Data { get; }
    public Dictionary<string, byte[]> Content { get; } = new();

    public Store(string seedFile)
    {
        Data = JsonNode.Parse(File.ReadAllText(seedFile))!.AsObject();
    }

    public JsonArray? Array(params string[] path)
    {
        JsonNode? node = Data;
        foreach (var name in path)
        {
            node = node?[name];
        }
        return node?.AsArray();
    }

    public JsonObject? Find(JsonArray? items, string id) =>
        items?.FirstOrDefault(i => (string?)i!["id"] == id)?.AsObject();

    public static IResult Error(int status, string code, string message) =>
        Results.Json(new JsonObject { ["error"] = new JsonObject { ["code"] = code, ["message"] = message } }, statusCode: status);

    public static IResult NotFound(string id) => Error(404, "itemNotFound", $"No item with id '{id}'.");

    public IResult Item(JsonArray? items, string id, Func<JsonObject, JsonObject>? shape = null)
    {
        lock (this)
        {
            var item = Find(items, id);
            return item == null ? NotFound(id) : Results.Json((shape ?? (i => i))(item.DeepClone().AsObject()));
        }
    }

    public IResult List(JsonArray? items, Func<JsonNode, bool>? where = null)
    {
        lock (this)
        {
            if (items == null)
            {
                return NotFound("");
            }
            var value = new JsonArray(items.Where(where ?? (_ => true)).Select(i => i!.DeepClone()).ToArray());
            return Results.Json(new JsonObject { ["value"] = value });
        }
    }

    public JsonObject Add(JsonArray items, JsonObject item)
    {
        lock (this)
        {
            item["id"] = Guid.NewGuid().ToString();
            items.Add(item);
            return item.DeepClone().AsObject();
        }
    }

    public IResult Patch(JsonArray? items, string id, JsonObject changes)
    {
        lock (this)
        {
            var item = Find(items, id);
            if (item == null)
            {
                return NotFound(id);
            }
            foreach (var (name, value) in changes)
            {
                item[name] = value?.DeepClone();
            }
            return Results.Json(item.DeepClone());
        }
    }

    public IResult Remove(JsonArray? items, string id)
    {
        lock (this)
        {
            var item = Find(items, id);
            if (item == null)
            {
                return NotFound(id);
            }
            // Only this item and its own bytes are removed, so children of a deleted folder stay
            // in the list. In Microsoft Graph, deleting a folder removes everything inside it.
            items!.Remove(item);
            Content.Remove(id);
            return Results.NoContent();
        }
    }
}

public static class StandIn
{
    public static WebApplication Build(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        builder.Logging.AddFilter("Microsoft", LogLevel.Warning);
        var store = new Store(builder.Configuration["Seed"] ?? Path.Combine(AppContext.BaseDirectory, "seed.json"));
        builder.Services.AddSingleton(store);
        var app = builder.Build();
        // These routes check no bearer token, while Microsoft Graph rejects requests that carry
        // none.
        var graph = app.MapGroup("/v1.0");
        string meId() => (string)store.Data["me"]!["id"]!;

        graph.MapGet("/me", () => Results.Json(store.Data["me"]));

        // Planner
        graph.MapGet("/me/planner/plans", () => store.List(store.Array("plans")));
        graph.MapPost("/planner/plans", (JsonObject plan) =>
        {
            plan["createdDateTime"] = DateTimeOffset.UtcNow;
            return Results.Json(store.Add(store.Array("plans")!, plan), statusCode: 201);
        });
        graph.MapGet("/planner/plans/{id}", (string id) => store.Item(store.Array("plans"), id));
        graph.MapGet("/planner/plans/{id}/tasks", (string id) => store.List(store.Array("tasks"), t => (string?)t["planId"] == id));
        graph.MapGet("/planner/plans/{id}/buckets", (string id) => store.List(store.Array("buckets"), b => (string?)b["planId"] == id));
        graph.MapGet("/me/planner/tasks", () => store.List(store.Array("tasks"), t => t["assignments"]?.AsObject().ContainsKey(meId()) == true));
        // The patch is applied without the If-Match ETag that Planner requires. It also returns
        // the updated task, where Planner by default answers 204 with no body.
        graph.MapPatch("/planner/tasks/{id}", (string id, JsonObject changes) => store.Patch(store.Array("tasks"), id, changes));

        // Groups
        graph.MapGet("/groups", () => store.List(store.Array("groups")));
        graph.MapPost("/groups", (JsonObject group) => Results.Json(store.Add(store.Array("groups")!, group), statusCode: 201));

        // To Do
        graph.MapGet("/me/todo", () => Results.Json(new JsonObject { ["lists"] = store.Data["todoLists"]!.DeepClone() }));
        graph.MapGet("/me/todo/lists", () => store.List(store.Array("todoLists")));
        graph.MapGet("/me/todo/lists/{id}/tasks", (string id) => store.List(store.Array("todoTasks", id)));
        graph.MapPatch("/me/todo/lists/{id}/tasks/{taskId}", (string id, string taskId, JsonObject changes) => store.Patch(store.Array("todoTasks", id), taskId, changes));

        // Calendar and mail
        graph.MapGet("/me/events/{id}", (string id) => store.Item(store.Array("events"), id));
        graph.MapPost("/me/sendMail", (JsonObject mail) =>
        {
            lock (store)
            {
                store.Array("mails")!.Add(mail);
            }
            var to = mail["message"]?["toRecipients"]?.AsArray().Select(r => (string?)r?["emailAddress"]?["address"]);
            Console.WriteLine($"Mail \"{mail["message"]?["subject"]}\" to {string.Join(", ", to ?? [])}");
            return Results.Accepted();
        });

        // Drive: items know their folder through parentReference.id; "root" is the root folder.
        var items = store.Array("driveItems")!;
        bool inFolder(JsonNode? item, string id) => (string?)item?["parentReference"]?["id"] == id;
        JsonObject withDownloadUrl(HttpRequest request, JsonObject item)
        {
            if (item["file"] != null)
            {
                // The link points to this server's own /download route, which serves the stored
                // bytes with no sign-in. Microsoft Graph instead gives a short-lived
                // pre-authenticated URL.
                item["@microsoft.graph.downloadUrl"] = $"{request.Scheme}://{request.Host}/download/{item["id"]}";
            }
            return item;
        }
        graph.MapGet("/me/drive", () => Results.Json(store.Data["drive"]));
        // The drive id d is ignored: every drive route works on the one driveItems list, whereas
        // Microsoft Graph looks the item up in the named drive.
        graph.MapGet("/drives/{d}/items/{id}", (string id, HttpRequest request) => store.Item(items, id, i => withDownloadUrl(request, i)));
        graph.MapGet("/drives/{d}/items/{id}/children", (string id) =>
            store.Find(items, id) == null ? Store.NotFound(id) : store.List(items, i => inFolder(i, id)));
        graph.MapPost("/drives/{d}/items/{id}/children", (string id, JsonObject item) =>
        {
            if (store.Find(items, id) == null)
            {
                return Store.NotFound(id);
            }
            if (items.Any(i => inFolder(i, id) && (string?)i!["name"] == (string?)item["name"]))
            {
                return Store.Error(409, "nameAlreadyExists", $"'{item["name"]}' already exists in this folder.");
            }
            item["parentReference"] = new JsonObject { ["id"] = id };
            var added = store.Add(items, item);
            if (item["file"] != null)
            {
                store.Content[(string)added["id"]!] = [];
            }
            return Results.Json(added, statusCode: 201);
        });
        graph.MapDelete("/drives/{d}/items/{id}", (string id) => store.Remove(items, id));
        graph.MapPatch("/drives/{d}/items/{id}", (string id, JsonObject changes) => store.Patch(items, id, changes));
        graph.MapPut("/drives/{d}/items/{id}/content", async (string id, HttpRequest request) =>
        {
            using var bytes = new MemoryStream();
            await request.Body.CopyToAsync(bytes);
            lock (store)
            {
                var item = store.Find(items, id);
                if (item == null)
                {
                    return Store.NotFound(id);
                }
                store.Content[id] = bytes.ToArray();
                item["size"] = bytes.Length;
                Console.WriteLine($"File \"{item["name"]}\" stored, {bytes.Length} bytes");
                return Results.Json(item.DeepClone());
            }
        });
        app.MapGet("/download/{id}", (string id) =>
        {
            lock (store)
            {
                return store.Content.TryGetValue(id, out var bytes) ? Results.Bytes(bytes, "application/octet-stream") : Store.NotFound(id);
            }
        });

        // Activity log
        app.MapPost("/activitylog", (JsonObject entry) =>
        {
            lock (store)
            {
                store.Array("activityLog")!.Add(entry);
            }
            Console.WriteLine("Activity log: " + entry.ToJsonString());
            return Results.Ok();
        });

        return app;
    }

    public static void Main(string[] args) => Build(args).Run();
}
