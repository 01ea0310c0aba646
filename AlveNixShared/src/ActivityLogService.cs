/*
 * Sends activity log entries as JSON over HTTP. The constructor stores the application name,
 * version and client, and PostMessageAsync combines these with per-call details into a LogEntry
 * posted to the address held in ConnectionString. No constructor sets ConnectionString, so callers
 * assign it before posting.
 */
using System.Net.Http;

using System;
using System.Net.Http.Json;

#region snippet_GraphAPIUsing

using System.Threading.Tasks;

#endregion

namespace AlveNix.Shared;

public class ActivityLogService
{
    //* *****************************************************************************************
    //* Initialize global variables
    //* *****************************************************************************************
    //
    public string ConnectionString { get; set; }
    public string Application { get; set; }
    public string Version { get; set; }
    public HttpClient httpClient { get; set; }

    public ActivityLogService(string _Application, string _Version, HttpClient _httpClient)
    {
        httpClient = _httpClient;
        Application = _Application;
        Version = _Version;
    }
    public ActivityLogService()
    {
        
    }
    public async Task PostMessageAsync(string action, string activity, long duration, string message, string _object, string page, string _username)
    {
        LogEntry logEntry = new LogEntry() { application = Application, Action = action, Activity = activity, Duration = duration, Message = message, Object = _object, Page = page, username = _username, Version = Version };

        // Without a client, as after the parameterless constructor, the entry is built and then
        // dropped with no error.
        if (httpClient != null)
        {
            await httpClient.PostAsJsonAsync(ConnectionString, logEntry);
        }


    }


}
