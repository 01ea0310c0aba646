/*
 * Static helpers: a string truncation marked obsolete, and a blocking fetch of the signed-in
 * user's To Do data from Microsoft Graph.
 */
using System;
using System.Net.Mail;
using System.Runtime.CompilerServices;




namespace AlveNix.Shared
{
    public static class Utilities
    {
        [Obsolete("This is Obsolete. Use CSS instead.")]
        public static string truncate(string message, int length)
        {

            // Longer messages keep their first length characters plus an ellipsis, so the result
            // can be length + 3 long; e.g. "abcdef" with 3 gives "abc...".
            if (message.Length > length)
            {
                message = message.Substring(0, length) + "...";
            }



            return message;
        }

        public static Microsoft.Graph.Models.Todo getToDoItems(Microsoft.Graph.GraphServiceClient _graph)
            {
            try
            {
                // Result blocks the calling thread until the Graph request completes.
                return _graph.Me.Todo.GetAsync().Result;
            }
            catch
            {
                throw;
            }
        }


    }
}
